/*
 * Request data starting an infinity battle: a player_team number and a select_friend_id string.
 */
using NetworkCommClass;

public class APIInfinityBattleStartReq : APIRequest
{
	public int player_team;
	public string select_friend_id;
}
