/*
 * Score list response whose field is directly a list of RankingPlayerInfo, with no Field wrapper.
 */
using System.Collections.Generic;

public class APIInfinityScoreAllRes : APIResponse
{
	public List<RankingPlayerInfo> field;
}
