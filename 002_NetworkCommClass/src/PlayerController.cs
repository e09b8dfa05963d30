/*
 * Runs the player's side of a battle. It reads the team and battle stats, tracks the spawn cool
 * time of each slot, the leader-skill cool time and the tower attack timer, and turns button
 * presses into unit spawns, item skills and the leader skill. InitController must run before the
 * rest, because it fills two lists indexed by team slot: slotUnitIdList_, where 0 marks an empty
 * slot, and spawnUnitCoolTimeList_. Update, SpawnUnit and the rate getters read both lists by that
 * same index. Sigen spending goes through the SigenManager added in OnAwake, and an AIController
 * added on the first init can drive the same actions through AutoControl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;

public class PlayerController : Singleton<PlayerController>, IController
{
    /// <summary>
    /// Elapsed seconds for each team slot, capped in Update at that unit's cool time. A slot is
    /// ready when its value reaches the cool time.
    /// </summary>
    List<double>  spawnUnitCoolTimeList_;
    UnitManager myTeamManager_;
    /// <summary>
    /// Seconds that must pass between tower attacks. TowerAttack compares
    /// presentTowerMissilCoolDown against this value.
    /// </summary>
    public float towerMissilCoolDown;
    [HideInInspector]
    public float presentTowerMissilCoolDown = 0f;

    /// <summary>
    /// Set only at the end of InitController, and until then Update does nothing.
    /// </summary>
    bool bSettingComplete = false;



    /// <summary>
    /// Team slot index of the leader, read from the user's team in InitController.
    /// </summary>
    int leaderSlotindex;
    
    LeaderSkillInfo leaderSkillInfo;
    /// <summary>
    /// Seconds since the leader skill was last used, capped in Update at the skill's coolTime_.
    /// </summary>
    float leaderSkillCoolTime = 0;

    public GameObject leaderSkillButton;
    //tool
    public UIGrid skillItemButtonGrid_;
    public UIGrid unitSpawnButtonGrid_;

    /// <summary>
    /// Unit id for each team slot in team order, with 0 for an empty slot. Every slot lookup below
    /// indexes into this list.
    /// </summary>
    List<Int32> slotUnitIdList_ = new List<int>();
    /// <summary>
    /// While this is true, Update stops advancing all timers, including the tower timer.
    /// </summary>
    bool pauseCoolTimer = false;
    /// <summary>
    /// The SigenManager is added at wake, so GetSigenManager returns it even before InitController
    /// runs.
    /// </summary>
    protected override void OnAwake()
    {
        sigenManager_ = gameObject.AddComponent<SigenManager>();
    }



    SigenManager sigenManager_;

    public SigenManager GetSigenManager()
    {
        return sigenManager_;
    }
    public bool IsSettingComplete()
    {
        return bSettingComplete;
    }
    public void InitController()
    {
        // Cleared first because the loop below appends, and InitController may run again for a new
        // battle.
        slotUnitIdList_.Clear();
        myTeamManager_ = GameManager.Instance.GetPlayerUnitManager();
        // Sigen speed, minimum and maximum come from the user's battle status. Reset is called
        // later, after the slots are filled.
        sigenManager_.InitSigenManager(myTeamManager_, BattleDataController.Instance.GetUserBattleStatus().sigen_speed, BattleDataController.Instance.GetUserBattleStatus().sigen_min, BattleDataController.Instance.GetUserBattleStatus().sigen_max);
        List<PlayerUnitData> teamData = BattleDataController.Instance.GetMyTeamList();

        spawnUnitCoolTimeList_ = new List<double>();
        // Starting at the full cool down lets the first TowerAttack succeed once Update has added
        // any positive frame time.
        presentTowerMissilCoolDown = towerMissilCoolDown;
        


        leaderSlotindex = UserInfoManager.Instance.GetMyTeam().GetLeaderSlot(true);
      
        // A skill is set only when the leader slot holds a unit whose leader_skill_id exists in
        // the master list. Otherwise leaderSkillInfo is left as it was and the button gets null.
        if (teamData[leaderSlotindex] != null && LeaderSkillMaster.LeaderSkillInfoList.ContainsKey(teamData[leaderSlotindex].GetUnitInfo().leader_skill_id))
        {
            leaderSkillInfo = LeaderSkillMaster.LeaderSkillInfoList[teamData[leaderSlotindex].GetUnitInfo().leader_skill_id];
            // The timer starts at 0, so the leader skill waits its full coolTime_ before its rate
            // reaches 1.
            leaderSkillCoolTime = 0f;
            leaderSkillButton.GetComponent<LeaderSkillButton>().SetLeaderSkill(leaderSkillInfo);
        }
        else
        {
            if(leaderSkillButton != null)
                leaderSkillButton.GetComponent<LeaderSkillButton>().SetLeaderSkill(null);
        }

        // One zero entry is added per slot first, so the next loop can assign by index.
        for (int i = 0; i < teamData.Count; i++)
        {
            spawnUnitCoolTimeList_.Add(0f);
        }


        for (int i = 0; i < teamData.Count; i++)
        {
            if (teamData[i] == null)
            {
                slotUnitIdList_.Add(0);
                continue;
            }

            slotUnitIdList_.Add(teamData[i].UnitId);

            // Occupied slots start at their full cool time, so each unit can be spawned at once.
            // Empty slots keep 0.
            spawnUnitCoolTimeList_[i] = teamData[i].GetUnitInfo().GetCoolTime();

        }

        sigenManager_.Reset();

        // Both grids are repositioned, but only when skillItemButtonGrid_ is assigned.
        if (skillItemButtonGrid_ != null)
        {
            skillItemButtonGrid_.repositionNow = true;
            unitSpawnButtonGrid_.repositionNow = true;        
        }
        bSettingComplete = true;

        // The AI component is added only once and re-initialised on every call. AutoControl
        // therefore needs InitController to have run first.
        if (aiController_ == null)
        {
            aiController_ = gameObject.AddComponent<AIController>();
        }
        aiController_.InitController(this);
    }

    void Update()
    {

        if (!bSettingComplete)
            return;

        if (pauseCoolTimer)
            return;


        // This timer is never capped. TowerAttack only checks that it exceeds towerMissilCoolDown.
        presentTowerMissilCoolDown += Time.deltaTime;
        
        for (int i = 0; i < spawnUnitCoolTimeList_.Count; i++)
        {
            // Empty slots are skipped so their id 0 is never looked up in the unit info list. The
            // shared index assumes the team list has the same length it had at init.
            if (BattleDataController.Instance.GetMyTeamList()[i] == null)
                continue;

            spawnUnitCoolTimeList_[i] += Time.deltaTime;

            // Capping keeps the stored time at or below the cool time, so GetSlotCoolTime never
            // returns more than 1.
            if (spawnUnitCoolTimeList_[i] > myTeamManager_.GetUnitInfoList()[slotUnitIdList_[i]].GetCoolTime())
            {
                spawnUnitCoolTimeList_[i] = myTeamManager_.GetUnitInfoList()[slotUnitIdList_[i]].GetCoolTime();
            }
        }

        if(leaderSkillInfo != null)
        {
            leaderSkillCoolTime += Time.deltaTime;
            if (leaderSkillCoolTime > leaderSkillInfo.coolTime_)
            {
                leaderSkillCoolTime = (float)leaderSkillInfo.coolTime_;
            }
        }
    }
    AIController aiController_;
    public void AutoControl(bool bSet)
    {
        if(bSet)
        {
            aiController_.StartAI();
        }
        else
        {
            aiController_.StopAI();
        }
    }

    public int GetLeaderSlot()
    {
        return leaderSlotindex;
    }

    public void ClearLeaderSkillCooltime()
    {
        // Sets a large value. The next unpaused Update caps it to coolTime_ when that is smaller,
        // so the rate then reads 1.
        leaderSkillCoolTime = 1000f;
    }


    //버튼을 누름
    
    void CallActiveSkill()
    {
        // Looks up the leader's battle info from its slot and passes it, with the player's unit
        // manager, to LeaderSkillController. It is called directly or as the cinematic's callback.
        UnitInfoForBattle leaderUnitInfo = GetUnitInfoBySlotIndex(leaderSlotindex);
        LeaderSkillController.Instance.ActiveSkill(myTeamManager_, (UnitInfoForBattle)leaderUnitInfo);
    }
    public void ActiveLeaderSkill()
    {
        // The cool time restarts before the skill lookup, so it restarts even when the lookup
        // fails and the method returns early.
        leaderSkillCoolTime = 0;
        UnitInfoForBattle leaderUnitInfo = GetUnitInfoBySlotIndex(leaderSlotindex);
        LeaderSkillInfo leaderskill = LeaderSkillMaster.GetLeaderSkillInfo(leaderUnitInfo.leader_skill_id);
        if (leaderskill == null)
        {
            Debug.LogError("leader skill is null " + leaderUnitInfo.leader_skill_id);
            return;
        }

        LeaderSkillController.AnimationType actionType = LeaderSkillController.Instance.SelectAnimationSkill(leaderskill.type_);

        // Skills with an animation play the dialog cinematic, which receives CallActiveSkill as
        // its callback. All other skills fire at once.
        if (actionType != LeaderSkillController.AnimationType.NONE)
        {
            InstantiateDialogCinematic(actionType, leaderskill, CinematicController.Side.LEFT);           
        }
        else
        {
            CallActiveSkill();
        }

        CLog.Log("FiveRocksUnity.FiveRocks : askill" + leaderskill.id_ + "_use");
        FiveRocksUnity.FiveRocks.TrackEvent("askill", "askill" + leaderskill.id_ + "_use");

        // A use counter kept in PlayerPrefs. The "askilluse_user" event is sent only when the
        // count becomes 1, on the first stored use. The "askilluse_all" event is sent on every use
        // with the running count.
        int frlog_use_as_count = PlayerPrefs.GetInt("frlog_use_as_count");
        frlog_use_as_count++;
        if (frlog_use_as_count == 1)
        {
            CLog.Log("FiveRocksUnity.FiveRocks : askilluse_user");
            FiveRocksUnity.FiveRocks.TrackEvent("askill", "askilluse_user", frlog_use_as_count);
        }

        CLog.Log("FiveRocksUnity.FiveRocks : askilluse_all");
        FiveRocksUnity.FiveRocks.TrackEvent("askill", "askilluse_all", frlog_use_as_count);

        PlayerPrefs.SetInt("frlog_use_as_count", frlog_use_as_count);

    }

    public void InstantiateDialogCinematic(LeaderSkillController.AnimationType animationType, LeaderSkillInfo lsInfo, CinematicController.Side side)
    {
        // The dialog is added as a child of the object tagged "uiRoot".
        GameObject UIroot = GameObject.FindGameObjectWithTag("uiRoot");

        GameObject cinematicDialogPrefab = PrefabManager.Instance.GetGeneralPrefab("Cinematic_dialog_common").gameObject;
        if (cinematicDialogPrefab != null)
        {
            GameObject createdDialogCinematic = NGUITools.AddChild(UIroot, cinematicDialogPrefab);
            createdDialogCinematic.GetComponent<CinematicDialogController>().InitReferences(animationType, CallActiveSkill, 
                                                                                            side,lsInfo);
        }
    }

    /// <summary>
    /// Returns spawn readiness for a slot from 0 to 1. It gives 0 for an empty or out-of-range slot
    /// and 1 when the unit's cool time is 0, which avoids dividing by zero. Otherwise it gives
    /// elapsed over cool time, so 2.5 s of a 5 s cool time gives 0.5.
    /// </summary>
    public float GetSlotCoolTime(int slotIndex)
    {
        if (slotUnitIdList_.Count == 0)
            return 0;

        if (slotUnitIdList_.Count <= slotIndex ||slotUnitIdList_[slotIndex] == 0)
            return 0;

        if (myTeamManager_.GetUnitInfoList()[(int)slotUnitIdList_[slotIndex]].GetCoolTime() == 0)
            return 1;
        return (float)spawnUnitCoolTimeList_[slotIndex] / (float)myTeamManager_.GetUnitInfoList()[ slotUnitIdList_[slotIndex]].GetCoolTime();
    }

    /// <summary>
    /// Returns elapsed time over the skill's coolTime_, so 15 of 30 seconds gives 0.5. It returns 0
    /// when no leader skill was set up.
    /// </summary>
    public float GetLeaderSkillCoolTimeRate()
    {
        if(leaderSkillInfo == null)
            return 0;

        LeaderSkillInfo leaderskill = LeaderSkillMaster.GetLeaderSkillInfo(myTeamManager_.GetUnitInfoList()[slotUnitIdList_[leaderSlotindex]].leader_skill_id);
        return (float)leaderSkillCoolTime / (float)leaderSkillInfo.coolTime_;
    }

    /// <summary>
    /// Plays the item effect for index and then, by default, uses one item through UserInfoManager.
    /// Pass false for bDecreaseCount to trigger the effect without spending one. An unknown index
    /// only plays the button sound, and the item is still used when bDecreaseCount is true.
    /// </summary>
    public void UseItemSkill(Define.SkillItemIndex index, bool bDecreaseCount = true, bool showAnimation = true)
    {
        SoundManager.Instance.PlayEffect(SoundManager.EFFECT_INDEX.BT_ITEM);
        Debug.Log(index);
        switch(index)
        {
            case Define.SkillItemIndex.FREEZE:
        {
            UnityEngine.GameObject freezeSkillPrefab = PrefabManager.Instance.GetGeneralPrefab("Freeze_Skill").gameObject;
            GameObject.Instantiate(freezeSkillPrefab);

            SoundManager.Instance.PlayEffect(SoundManager.EFFECT_INDEX.SKILL_ICE);
        }
                break;
                            
            case Define.SkillItemIndex.SLOW:
            {
                SoundManager.Instance.PlayEffect(SoundManager.EFFECT_INDEX.SKILL_SLOW);

                UnityEngine.GameObject lowDownSkillPrefab = PrefabManager.Instance.GetGeneralPrefab("SlowDown_Skill").gameObject;
                GameObject.Instantiate(lowDownSkillPrefab);
            }
                break;
            case Define.SkillItemIndex.TORNADO:
                {
                    SoundManager.Instance.PlayEffect(SoundManager.EFFECT_INDEX.SKILL_TORNADO);

                    SoundManager.Instance.PlayEffect(SoundManager.EFFECT_INDEX.TORNADO_EFFECT);
                    Vector3 createPosition = GameManager.Instance.GetPlayerUnitManager().GetTowerUnit().GetPosition();
                    // The tornado comes from the "OtherPool" pool at the player's tower. It is
                    // given the enemy unit manager and the enemy tower's position.
                    Transform tt = PathologicalGames.PoolManager.Pools["OtherPool"].Spawn(PrefabManager.Instance.GetGeneralPrefab("tornado"), createPosition, Quaternion.identity);
                    tt.GetComponent<TornadoObject>().InitTornado(GameManager.Instance.GetEnemyUnitManager(), createPosition, GameManager.Instance.GetEnemyUnitManager().GetTowerUnit().GetPosition() );
                }
                break;
            case Define.SkillItemIndex.METEO:
                {
                    SoundManager.Instance.PlayEffect(SoundManager.EFFECT_INDEX.SKILL_METEO);
                    SoundManager.Instance.PlayEffect(SoundManager.EFFECT_INDEX.METEO_EFFECT);

                    // Three delayed calls fire MeteoMissile at 0, 1 and 2 seconds, dropping three
                    // missiles.
                    Invoke("MeteoMissile", 0);
                    Invoke("MeteoMissile", 1);
                    Invoke("MeteoMissile", 2); 
                }
                break;
            case Define.SkillItemIndex.INVINCIBLE:
            {
                UnityEngine.GameObject invincibleSkillPrefab = PrefabManager.Instance.GetGeneralPrefab("Invencible_Skill").gameObject;
                UnityEngine.GameObject invincibleObject = GameObject.Instantiate(invincibleSkillPrefab) as GameObject;
                InvencibleAnimationController invAnimController = invincibleObject.GetComponent<InvencibleAnimationController>();
                // showAnimation is passed through so a caller can apply invincibility without
                // playing its animation.
                invAnimController.showAnimation = showAnimation;
                SoundManager.Instance.PlayEffect(SoundManager.EFFECT_INDEX.SKILL_MUTEKI);
            }
                break;
            default:
                break;
        }

        if(bDecreaseCount)
            UserInfoManager.Instance.UseItem(index);
    }

    void MeteoMissile()
    {
        // A delayed call can arrive after the tower is gone, and that missile is then skipped.
        if (myTeamManager_.GetTowerUnit() == null)
        {
            return;
        }

        // Missiles start 20 units above the player's tower.
        Vector3 createPosition = myTeamManager_.GetTowerUnit().GetPosition() + Vector3.up * 20;
        Transform trm = PoolManager.Pools["OtherPool"].Spawn(PrefabManager.Instance.GetMissilePrefab(3), createPosition, Quaternion.identity);
        SpriteRenderer spriteRenderer = trm.gameObject.transform.FindChild("animation").GetComponent<SpriteRenderer>();
        spriteRenderer.sortingLayerName = "Units2";
        // Sorting one order above the second rangers layer draws the missile over those units.
        spriteRenderer.sortingOrder = UnitManager.rangersLayerOrder.layerRangers_2 + 1;

        float attackPower = 0;
        int towerHp = 0;
        int towerAttack = 0;

        List<PlayerUnitData> teamList = BattleDataController.Instance.GetMyTeamList();
        foreach (var item in teamList)
        {
            if (item == null)
            {
                
                continue;
            }

            towerHp += item.GetUnitInfo().GetHP();
            towerAttack += item.GetUnitInfo().GetAttackPower();
        }

        // Damage is a tenth of (team HP sum / 6 + team attack sum), counting occupied slots only.
        // For example, an HP total of 600 and an attack total of 200 give (100 + 200) * 0.1 = 30.
        attackPower = ((towerHp/6.0f + towerAttack)) * 0.1f;
        trm.GetComponent<DirectMissile>().InitMissile(null, -1, myTeamManager_, (int)attackPower,
            myTeamManager_.GetTowerUnit().transform.localScale.x, 3, 2, 1, true);
    }

    public void TowerAttack()
    {
        Debug.Log("Try to attack with the tower");
        // The timer must be strictly greater than the cool down, and a successful attack restarts
        // it from 0.
        if (presentTowerMissilCoolDown > towerMissilCoolDown)
        {
            presentTowerMissilCoolDown = 0;
            GameManager.Instance.GetPlayerUnitManager().GetTowerUnit().Attack();
        }
        
    }
    
    /// <summary>
    /// Tries to spawn the unit in slotIndex and returns whether it did. It fails on an empty slot,
    /// an unfinished cool time or too little sigen, checked in that order, so no sigen is spent
    /// unless the cool time is ready.
    /// </summary>
    public bool SpawnUnit(int slotIndex)
    {
        

        if (slotUnitIdList_[slotIndex] == 0)
        {
            Debug.Log("myTeamUnitData_[slotIndex] == null " + slotIndex);

            return false;
        }
        if (spawnUnitCoolTimeList_[slotIndex] < myTeamManager_.GetUnitInfoList()[(int)slotUnitIdList_[slotIndex]].GetCoolTime())
        {
            Debug.Log("cooltime is not ready");
            Debug.Log(myTeamManager_.GetUnitInfoList()[(int)slotUnitIdList_[slotIndex]].GetCoolTime());
            return false;
        }

        Debug.Log(myTeamManager_.GetUnitInfoList()[(int)slotUnitIdList_[slotIndex]].GetSigen());
        if (sigenManager_.GetCurrentSigen() >= myTeamManager_.GetUnitInfoList()[(int)slotUnitIdList_[slotIndex]].GetSigen())
        {
            // Sigen is taken before the spawn. The cool time restarts only after the spawn and the
            // battle-log count.
            sigenManager_.DecreaseSigen(myTeamManager_.GetUnitInfoList()[(int)slotUnitIdList_[slotIndex]].GetSigen());
        }
        else
        {
            return false;
        }

        Transform unitPrefab = PrefabManager.Instance.GetUnitPrefab(slotUnitIdList_[slotIndex], null);


        GameManager.Instance.GetPlayerUnitManager().SpawnUnit(unitPrefab, slotUnitIdList_[slotIndex], false);

        BattleDataController.Instance.GetCurrentBattleLog().AddSpawnCount(slotUnitIdList_[slotIndex]);

        spawnUnitCoolTimeList_[slotIndex] = 0;

        return true;
    }

    /// <summary>
    /// 인원 모집으로 멤버 합류
    /// </summary>
    public void SpawnFriendTeam(FriendTeamData teamData)
    {
        int frColumnIndex = 0;
        List<PlayerUnitData> dataList = teamData.GetTeamUnitList();
        // Sorts by attack range, shortest first. The difference is scaled by 1000 and truncated to
        // int, so ranges 1.5 and 1.2 give 300, while ranges closer than 0.001 compare as equal.
        dataList.Sort(delegate(PlayerUnitData a, PlayerUnitData b)
        {
            return (int)(((float)a.GetUnitInfo().attack_range - (float)b.GetUnitInfo().attack_range) * 1000f);
        });

        GameObject friendUnitTransporterPrefab = PrefabManager.Instance.GetGeneralPrefab("FriendUnitTransporter").gameObject;
        foreach (PlayerUnitData pData in dataList)
        {
 
            Transform unitPrefab = PrefabManager.Instance.GetUnitPrefab(pData.UnitId, null);
            GameObject objTransporter = GameObject.Instantiate(friendUnitTransporterPrefab) as GameObject;
          Unit unit = GameManager.Instance.GetPlayerUnitManager().SpawnUnit(unitPrefab, pData.UnitId, true);
          // Each unit gets its own transporter. The second argument grows by 0.2 per unit in
          // sorted order: 0, 0.2, 0.4 and so on.
          objTransporter.GetComponent<FriendUnitTransporter>().InitTransporter((MoveableUnit)unit, 0.2f * (frColumnIndex++));
        }

        SoundManager.Instance.PlayEffect(SoundManager.EFFECT_INDEX.FRIEND_CALL);
    }

    /// <summary>
    /// Update reads this flag, and setting it freezes all timers until it is cleared.
    /// </summary>
    public bool GetPauseCoolTimer()  { return pauseCoolTimer; }
    public void SetPauseCoolTimer(bool value) { pauseCoolTimer = value; }

    
    /// <summary>
    /// Returns the field itself, so a caller's changes affect every slot lookup in this class.
    /// </summary>
    public List<Int32> GetUnitSlotList()
    {
        return slotUnitIdList_;
    }

    /// <summary>
    /// Returns null when the leader slot is empty.
    /// </summary>
    public UnitInfoForBattle GetLeaderUnitInfo()
    {
        if (slotUnitIdList_[leaderSlotindex] == 0)
        {
            return null;
        }

        return myTeamManager_.GetUnitInfoList()[slotUnitIdList_[leaderSlotindex]];
    }

    public int GetCurrentSigen()
    {
        return sigenManager_.GetCurrentSigen();
    }

    public int GetMaxSigen()
    {
        return sigenManager_.GetMaxSigen();
    }

    /// <summary>
    /// Reads from GameManager on each call rather than returning the cached myTeamManager_.
    /// </summary>
    public UnitManager GetMyUnitManager()
    {
        return GameManager.Instance.GetPlayerUnitManager();
    }


    /// <summary>
    /// Returns null for an empty slot. An index outside the slot list throws.
    /// </summary>
    public UnitInfoForBattle GetUnitInfoBySlotIndex(int index)
    {
        if (slotUnitIdList_[index] == 0)
        {
            return null;
        }

        return myTeamManager_.GetUnitInfoList()[slotUnitIdList_[index]];
    }

    public bool SigenUpgrade()
    {
        return sigenManager_.SigenUpgrade();        
    }
    
    

    public int GetCurrentSigenLevel()
    {
        return sigenManager_.GetCurrentSigenLevel();
    }

    public bool IsMaxSigenLevel()
    {
        return sigenManager_.IsSigenMaxGrade();
    }
}
