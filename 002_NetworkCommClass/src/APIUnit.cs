/*
 * Requests units by an ID list, which starts empty, and receives them as a bare List<UnitInfo>
 * with no Field wrapper.
 */
using System.Collections.Generic;

// 所持ユニット情報ロード
public class APIUnitReq : APIRequest {
	public List<int> unit_id_list = new List<int>();
}

public class APIUnitRes : APIResponse {
    public List<UnitInfo> field;
}
