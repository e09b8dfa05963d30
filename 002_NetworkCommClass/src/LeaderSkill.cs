/*
 * Base for leader skills: Setting stores the skill data and owning team, and must run before
 * ActiveSkill or DeActiveSkill, which read them.
 */
using UnityEngine;

public abstract class LeaderSkill
{
    protected LeaderSkillInfo leaderSkillInfo_;
    protected UnitManager    myTeam_;

    public void Setting(LeaderSkillInfo info, UnitManager myteam )
    {
        leaderSkillInfo_ = info;
        myTeam_ = myteam;
    }

    public LeaderSkillInfo GetLeaderSkillInfo()
    {
        return leaderSkillInfo_;
    }

    public abstract void ActiveSkill();
    public abstract void DeActiveSkill();
}
