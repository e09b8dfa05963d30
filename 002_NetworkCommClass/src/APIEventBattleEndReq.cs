/*
 * Request data ending an event battle; use_item_list starts as an empty list rather than null.
 */
using System.Collections.Generic;
using NetworkCommClass;

public class APIEventBattleEndReq : APIRequest
{
	public int battle_result;
	public string battle_token;
	public int playtime;
	public List<int> use_item_list = new List<int>();
}
