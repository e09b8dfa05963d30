/*
 * Request data for clearing a stage battle: stage_id, player_team and difficulty integers.
 */
using NetworkCommClass;

public class APIClearStageBattleReq : APIRequest
{
	public int stage_id;
	public int player_team;
	public int difficulty;
}
