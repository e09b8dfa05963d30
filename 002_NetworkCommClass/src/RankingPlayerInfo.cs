/// <summary>
/// Plain data holder for one ranking entry; holds no logic.
/// </summary>
public class RankingPlayerInfo
{
	public string player_id;		// プレーヤーID

	public string nickname;			// ニックネーム

	public bool is_me;

	public int score;				// スコア

	public int profile_unit_id;		// プロフィールに設定しているユニットID

	public int level;				//プレイヤーのレベル

}
