/*
 * Sets a sigen-drop buff of the skill value divided by 100 (e.g. 20 gives 0.2) on the team
 * opposite the skill's owner, and sets it back to 0 on deactivation. The buff is written to the
 * info of each spawned unit, to every entry of that team's unit info list and to its friend unit
 * info list.
 */
using UnityEngine;

public class LeaderSkillDropSigenIncrease : LeaderSkill {


    public override void ActiveSkill()
    {
        CLog.Log("LeaderSkillDropSigenIncrease Active", CLog.LEVEL.NORMAL);    
        
        float statusIncreaseValue = leaderSkillInfo_.GetCurrentValue() * 0.01f;

        UnitManager enemyTeam = Singleton<GameManager>.Instance.GetAnotherUnitManager(myTeam_);

        foreach (Unit unit in enemyTeam.GetUnitList())
        {

           // Units without info are skipped; only those with unitId below 10000 are reported as
           // errors.
           if (unit.GetUnitInfo() == null)
           {
              if (unit.unitId < 10000)
              { 
                  Debug.LogError("unit info is null! unitId : " + unit.unitId);
              }
           }
           else
           {
               unit.GetUnitInfo().SetBuffDropSigen(statusIncreaseValue);
           }
           
        }

        foreach (UnitInfoForBattle ubi in Singleton<GameManager>.Instance.GetAnotherUnitManager(myTeam_).GetUnitInfoList().Values)
        {
            ubi.SetBuffDropSigen(statusIncreaseValue);
        }

        foreach (UnitInfoForBattle ubi in Singleton<GameManager>.Instance.GetAnotherUnitManager(myTeam_).GetFriendUnitInfoList().Values)
        {
            ubi.SetBuffDropSigen(statusIncreaseValue);
        }
    }
    /// <summary>
    /// Deactivation writes 0 to the same three places instead of subtracting the applied value.
    /// </summary>
    public override void DeActiveSkill()
    {
        CLog.Log("LeaderSkillDropSigenIncrease DeActive", CLog.LEVEL.NORMAL);
        
         UnitManager enemyTeam = Singleton<GameManager>.Instance.GetAnotherUnitManager(myTeam_);


        foreach (Unit unit in enemyTeam.GetUnitList())
        {

            if (unit.GetUnitInfo() == null)
            {  
                continue;
            }
            unit.GetUnitInfo().SetBuffDropSigen(0.0f);
           
        }

        foreach (UnitInfoForBattle ubi in Singleton<GameManager>.Instance.GetAnotherUnitManager(myTeam_).GetUnitInfoList().Values)
        {
            ubi.SetBuffDropSigen(0.0f);
        }

        foreach (UnitInfoForBattle ubi in Singleton<GameManager>.Instance.GetAnotherUnitManager(myTeam_).GetFriendUnitInfoList().Values)
        {
            ubi.SetBuffDropSigen(0.0f);
        }
    }
}
