/*
 * Static registry of leader skill definitions keyed by id. Init must run before SetMaster or
 * GetLeaderSkillInfo because the dictionary starts out null; calling Init again empties it.
 * SetMaster keeps the first entry for an id and silently ignores later duplicates, and
 * GetLeaderSkillInfo returns null for ids it does not know.
 */
using System.Collections.Generic;

public static class LeaderSkillMaster
{
   	private static Dictionary<int, LeaderSkillInfo> leaderSkillInfoList_ = default(Dictionary<int, LeaderSkillInfo>);
	
	public static Dictionary<int, LeaderSkillInfo> LeaderSkillInfoList
	{
		get { return leaderSkillInfoList_; }
	}
	
	public static void Init()
	{
		if(leaderSkillInfoList_ == null)
			leaderSkillInfoList_ = new Dictionary<int, LeaderSkillInfo>();
		else
			leaderSkillInfoList_.Clear();
	}
	
	public static void SetMaster(int id, Define.LeaderSkillType type, double minVal, double maxVal, double coolTime, double activeTime, string desc, string name)
	{
		SetMaster(new LeaderSkillInfo{id_ = id, type_=type, minValuse_ = minVal, maxValuse_ = maxVal, coolTime_ = coolTime, activeTime_ = activeTime, desc_=desc, name_=name});
	}
	
	public static void SetMaster(LeaderSkillInfo info)
	{
		if(!leaderSkillInfoList_.ContainsKey(info.id_))
    		leaderSkillInfoList_.Add(info.id_, info);
	}
	
	public static LeaderSkillInfo GetLeaderSkillInfo(int id)
	{
		if(!leaderSkillInfoList_.ContainsKey(id))
			return null;
		return leaderSkillInfoList_[id];
	}
}
