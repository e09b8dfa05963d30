/*
 * Requests units of target_player_id; unit_unique_id_list starts as an empty list of long ids.
 */
using System.Collections.Generic;

public class APIPlayerUnitReq : APIRequest
{
	public string target_player_id;
	public List<long> unit_unique_id_list = new List<long>();
}
