/*
 * Request data ending an infinity battle; like the event version but adding score, with
 * use_item_list starting empty.
 */
using System.Collections.Generic;
using NetworkCommClass;

public class APIInfinityBattleEndReq : APIRequest
{
	public int battle_result;
	public string battle_token;
	public int score;
	public int playtime;
	public List<int> use_item_list = new List<int>();
}
