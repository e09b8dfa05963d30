/// <summary>
/// Requests infinity scores; score_type takes SCORE_TYPE values, 1 for FRIEND or 2 for GLOBAL.
/// </summary>
public class APIInfinityScoreAllReq : APIRequest
{
    public enum SCORE_TYPE{ FRIEND = 1, GLOBAL = 2 }
	public int score_type;
}
