/*
 * Request data starting an event battle: team, event and step ids, and a select_friend_id string.
 */
using NetworkCommClass;

public class APIEventBattleStartReq : APIRequest
{
	public int player_team;

	public int event_id;
	public int step_id;
	public string select_friend_id;
}
