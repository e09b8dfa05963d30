/*
 * Turns a leader's skill data into a running LeaderSkill and manages the on-screen feedback for
 * skills. ActiveSkill builds a skill through CreateLeaderSkill, which picks the subclass from the
 * skill type, and runs it in a coroutine that activates it, waits its activeTime_ seconds,
 * deactivates it and clears the cinematic. Other helpers swap the bottom button labels for sigen
 * readouts and back, and attach or remove an animated stat icon above a unit; the icon prefab and
 * sprites are loaded lazily on first use and cached in the singleton.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LeaderSkillController : Singleton<LeaderSkillController>
{
    /// <summary>
    /// Both caches fill on the first CreateIconSKill call through LoadSpritesAndPrefabsIcon and are
    /// kept afterwards.
    /// </summary>
    private Sprite[] skillIcons = null;
    private GameObject iconSkillPrefab = null;

    /// <summary>
    /// Icon animation category chosen by SelectAnimationSkill; NONE covers types without a mapping.
    /// </summary>
    public enum AnimationType
    {
        ATTACK,
        DEFENSE,
        ENEMY_WEAKER,
        NONE
    }

    //for debug
    public UILabel debugLabel;
    public string[] debugTypeNameList;
    //end debug

    [SerializeField]
    private Vector3 sizeIconEffect = new Vector3(0.5f, 0.5f, 0.5f);

    public void ActiveSkill( UnitManager team , UnitInfoForBattle unitinfo)
    {
		// A missing unit info only logs and returns, so no skill runs.
		if (unitinfo == null)
		{
            CLog.Log("leader  unitinfo is null.", CLog.LEVEL.NORMAL);
			return;
		}
		
        LeaderSkill skill = this.CreateLeaderSkill( team, unitinfo );
        StartCoroutine( SkillExcute(skill) );

        //since this skill on battle's start
        if (unitinfo.leader_skill_id == 6)
        {
            LeaderSkill dropSigenSkill = this.CreateDropSigenLeaderSkill(team, unitinfo);
            StartCoroutine(SkillExcute(dropSigenSkill));
        }
    }

    IEnumerator SkillExcute(LeaderSkill leaderSkill)
    {
        leaderSkill.ActiveSkill();
        // The wait is in scaled game time, so a changed time scale stretches or shortens it; an
        // activeTime_ of 10 keeps the skill active for ten game seconds.
        yield return new WaitForSeconds((float)leaderSkill.GetLeaderSkillInfo().activeTime_);
        leaderSkill.DeActiveSkill();
        // DeleteCinematic runs after every skill, whatever its type.
        CinematicController.DeleteCinematic();
    }
	
	LeaderSkill CreateDropSigenLeaderSkill(UnitManager team, UnitInfoForBattle unitinfo)
	{
        LeaderSkillInfo skillInfo = LeaderSkillMaster.GetLeaderSkillInfo(unitinfo.leader_skill_id);

        // The info is leveled from the unit's level and unit info before it is handed to the
        // skill.
        skillInfo.SetLevel(unitinfo.GetLevel(), unitinfo);

		LeaderSkill skill = new LeaderSkillDropSigenIncrease();
        skill.Setting(skillInfo, team);
		
		return skill;
	}

    LeaderSkill CreateLeaderSkill( UnitManager team, UnitInfoForBattle unitinfo )
    {
        LeaderSkillInfo skillInfo = LeaderSkillMaster.GetLeaderSkillInfo(unitinfo.leader_skill_id);

        skillInfo.SetLevel(unitinfo.GetLevel(), unitinfo);
       
        LeaderSkill skill = null;

        Debug.Log("Skill Activated: " + skillInfo.type_);

        // Team buffs map to LeaderSkillStatusUP and enemy weakenings to LeaderSkillStatusDown with
        // the matching stat; the two active-action types get their own classes. A type with no
        // case leaves skill null, so every type that reaches here must be listed for the Setting
        // call below to work.
        switch( skillInfo.type_ )
        {
            case Define.LeaderSkillType.MYTEAM_BUFF_ATTACK_POWER:
                skill = new LeaderSkillStatusUP( LeaderSkillStatusUP.STATUS_TYPE.ATTACK_POWER);
                break;
            case Define.LeaderSkillType.MYTEAM_BUFF_ATTACK_RANGE:
                skill = new LeaderSkillStatusUP( LeaderSkillStatusUP.STATUS_TYPE.ATTACK_RANGE);
                break;
            case Define.LeaderSkillType.MYTEAM_BUFF_COOLTIME:
                skill = new LeaderSkillStatusUP( LeaderSkillStatusUP.STATUS_TYPE.COOLTIME);
                break;
            case Define.LeaderSkillType.MYTEAM_BUFF_CRITICAL_HIT:
                skill = new LeaderSkillStatusUP( LeaderSkillStatusUP.STATUS_TYPE.CRITICAL_HIT);
                break;
            case Define.LeaderSkillType.MYTEAM_BUFF_DROP_SIGEN:
                skill = new LeaderSkillStatusUP( LeaderSkillStatusUP.STATUS_TYPE.DROP_SIGEN);
                break;
            case Define.LeaderSkillType.ENEMY_WEAKEN_FALLDOWN_DISTANCE:
                skill = new LeaderSkillStatusDown( LeaderSkillStatusDown.STATUS_TYPE.FALLDOWN_DISTANCE);
                break;
            case Define.LeaderSkillType.MYTEAM_BUFF_MOVESPEED:
                skill = new LeaderSkillStatusUP( LeaderSkillStatusUP.STATUS_TYPE.MOVESPEED);
                break;
            case Define.LeaderSkillType.MYTEAM_BUFF_SIGEN:
                skill = new LeaderSkillStatusUP( LeaderSkillStatusUP.STATUS_TYPE.SIGEN);
                break;
            case Define.LeaderSkillType.MYTEAM_BUFF_SPLASH_RANGE:
                skill = new LeaderSkillStatusUP( LeaderSkillStatusUP.STATUS_TYPE.SPLASH_RANGE);
                break;
            case Define.LeaderSkillType.MYTEAM_BUFF_STUN_TIME:
                skill = new LeaderSkillStatusUP( LeaderSkillStatusUP.STATUS_TYPE.STUN_TIME);
                break;
            case Define.LeaderSkillType.ENEMY_WEAKEN_ATTACK_POWER:
                skill = new LeaderSkillStatusDown( LeaderSkillStatusDown.STATUS_TYPE.ATTACK_POWER);
                break;
            case Define.LeaderSkillType.ENEMY_WEAKEN_CRITICAL_HIT:
                skill = new LeaderSkillStatusDown( LeaderSkillStatusDown.STATUS_TYPE.CRITICAL_HIT);
                break;
            case Define.LeaderSkillType.ENEMY_WEAKEN_MOVESPEED:
                skill = new LeaderSkillStatusDown( LeaderSkillStatusDown.STATUS_TYPE.MOVESPEED);
                break;
            case Define.LeaderSkillType.ENEMY_WEAKEN_SPLASH_RANGE:
                skill = new LeaderSkillStatusDown( LeaderSkillStatusDown.STATUS_TYPE.SPLASH_RANGE);
                break;
            case Define.LeaderSkillType.ENEMY_WEAKEN_ATTACK_RANGE:
                skill = new LeaderSkillStatusDown( LeaderSkillStatusDown.STATUS_TYPE.ATTACK_RANGE);
                break;
            case Define.LeaderSkillType.ENEMY_WEAKEN_STUN_TIME:
                skill = new LeaderSkillStatusDown( LeaderSkillStatusDown.STATUS_TYPE.STUN_TIME);
                break;		
            case Define.LeaderSkillType.ACTIVE_ACTION_METEO:
                skill = new LeaderSkillMeteo();
                break;
            case Define.LeaderSkillType.ACTIVE_ACTION_KAMEN:
                skill = new LeaderSkillActionKamen();
                break;
        }

        skill.Setting( skillInfo,team );

        return skill;
    }

    void LoadSpritesAndPrefabsIcon()
    {
        if (skillIcons == null)
        {
            skillIcons = Singleton<PrefabManagerForStageTool>.Instance.GetSkillIconSprite();
        }

        if(iconSkillPrefab == null)
        {
            iconSkillPrefab = Singleton<PrefabManager>.Instance.GetGeneralPrefab("iconStat").gameObject;
        }

    }

    /// <summary>
    /// Replaces each bottom button's label with a priceEffect label showing the sigen value of the
    /// team slot with the same index, looked up by UnitId in the player's unit info list. The new
    /// label sits at the old label's position with depth one higher so it draws on top; the
    /// original label is hidden even when no replacement was added.
    /// </summary>
    public void CreateSigenUIEffect()
    {
        Debug.Log("CreateSigenUIEffect");
        GameObject priceEff = Singleton<PrefabManager>.Instance.GetGeneralPrefab("priceEffect").gameObject;

        GameObject cameraUI = GameObject.FindGameObjectWithTag("cameraUI");
        
       Transform bottomButtonListRoot = MomoUtil.GetChildTransformResursive(cameraUI, "BottomButtonList");

        for (int i = 0; i < bottomButtonListRoot.childCount; ++i)
       {
           Transform label = MomoUtil.GetChildTransformResursive(bottomButtonListRoot.GetChild(i).gameObject, "Label");
           UILabel labelToUpdate = label.GetComponent<UILabel>();

		   if(labelToUpdate != null && Singleton<BattleDataController>.Instance.GetMyTeamList()[i] != null)
		   {
		       GameObject priceEffectChild = NGUITools.AddChild(bottomButtonListRoot.GetChild(i).gameObject, priceEff);
		       priceEffectChild.transform.position = label.position;
		       priceEffectChild.GetComponent<UILabel>().text = Singleton<GameManager>.Instance.playerUnitManager_.GetUnitInfoList()[Singleton<BattleDataController>.Instance.GetMyTeamList()[i].UnitId].GetSigen().ToString();
		       priceEffectChild.GetComponent<UILabel>().depth = labelToUpdate.depth + 1;
		   }

           label.gameObject.SetActive(false);
       }
    }
	
    /// <summary>
    /// Undoes CreateSigenUIEffect: shows each button's label again and destroys the child named
    /// "priceEffect(Clone)", the name Unity gives an instance of the priceEffect prefab; one match
    /// per button is removed.
    /// </summary>
    public void DeleteSigenUIEffect()
    {
		GameObject cameraUI = GameObject.FindGameObjectWithTag("cameraUI");
		
	    Transform bottomButtonListRoot = MomoUtil.GetChildTransformResursive(cameraUI, "BottomButtonList");
		
        for (int i = 0; i < bottomButtonListRoot.childCount; ++i)
        {
            Transform label = MomoUtil.GetChildTransformResursive(bottomButtonListRoot.GetChild(i).gameObject, "Label");
            label.gameObject.SetActive(true);

            Transform priceEffectT = MomoUtil.GetChildTransformResursive(bottomButtonListRoot.GetChild(i).gameObject, "priceEffect(Clone)");
            
            if(priceEffectT != null)
            {
                GameObject.Destroy(priceEffectT.gameObject);
            }
         
        }
    }
    /// <summary>
    /// Returns null when the unit has no SpriteRenderer. Otherwise the icon is parented to the
    /// unit's iconPoint child at its origin and given the sprite's sorting order and layer so it
    /// sorts with the unit. DespawnSkillIcon later finds it by a name containing "iconStat".
    /// </summary>
    public GameObject CreateIconSKill(Unit unit, Define.LeaderSkillType leaderSkillReceived)
    {
		LoadSpritesAndPrefabsIcon();

        SpriteRenderer sr = unit.GetSpriteRenderer();

        if(sr == null)
        {
           return null;
        }

        GameObject icon = Object.Instantiate(iconSkillPrefab) as GameObject;
        Transform iconPointT = MomoUtil.GetChildTransformResursive(unit.gameObject, "iconPoint");
        icon.transform.parent = iconPointT.transform;
        icon.transform.localScale = sizeIconEffect;
        icon.transform.localPosition = Vector3.zero;
        MomoUtil.SetChildsLayerOrder(icon, sr.sortingOrder, sr.sortingLayerName);

        IconAnimationController iconAnimationController = icon.GetComponent<IconAnimationController>();
        iconAnimationController.leaderSkill = leaderSkillReceived;
        iconAnimationController.PlayAnimation();
        iconAnimationController.SetTextMessages();

        return icon;
    }

    /// <summary>
    /// Removes the child found by a name containing "iconStat"; nothing happens when none is found.
    /// </summary>
    public void DespawnSkillIcon(GameObject unit)
    {
        Transform iconStat = MomoUtil.GetChildTransformResursiveContains(unit, "iconStat");

        if (iconStat != null)
        {
            GameObject.Destroy(iconStat.gameObject);
        }

    }

    /// <summary>
    /// Most team buffs map to ATTACK or DEFENSE and enemy weakenings to ENEMY_WEAKER, but
    /// MYTEAM_BUFF_DROP_SIGEN and MYTEAM_BUFF_SIGEN give ENEMY_WEAKER and
    /// ENEMY_WEAKEN_FALLDOWN_DISTANCE gives ATTACK; the meteor and action types have no case and
    /// return NONE.
    /// </summary>
    public AnimationType SelectAnimationSkill(Define.LeaderSkillType leaderSkillType)
    {
        AnimationType theAnimationType = AnimationType.NONE;

        switch (leaderSkillType)
        {
            case Define.LeaderSkillType.MYTEAM_BUFF_ATTACK_POWER:
                theAnimationType = AnimationType.ATTACK;
                break;
            case Define.LeaderSkillType.MYTEAM_BUFF_ATTACK_RANGE:
                theAnimationType = AnimationType.ATTACK;
                break;
            case Define.LeaderSkillType.MYTEAM_BUFF_CRITICAL_HIT:
                theAnimationType = AnimationType.ATTACK;
                break;
            case Define.LeaderSkillType.MYTEAM_BUFF_SPLASH_RANGE:
                theAnimationType = AnimationType.ATTACK;
                break;
            case Define.LeaderSkillType.MYTEAM_BUFF_COOLTIME:
                theAnimationType = AnimationType.DEFENSE;
                break;
            case Define.LeaderSkillType.MYTEAM_BUFF_DROP_SIGEN:
                theAnimationType = AnimationType.ENEMY_WEAKER;
                break;
            case Define.LeaderSkillType.ENEMY_WEAKEN_FALLDOWN_DISTANCE:
                theAnimationType = AnimationType.ATTACK;
                break;
            case Define.LeaderSkillType.MYTEAM_BUFF_MOVESPEED:
                theAnimationType = AnimationType.DEFENSE;
                break;
            case Define.LeaderSkillType.MYTEAM_BUFF_SIGEN:
                theAnimationType = AnimationType.ENEMY_WEAKER;
                break;
            case Define.LeaderSkillType.MYTEAM_BUFF_STUN_TIME:
                theAnimationType = AnimationType.DEFENSE;
                break;
            case Define.LeaderSkillType.ENEMY_WEAKEN_ATTACK_POWER:
                theAnimationType = AnimationType.ENEMY_WEAKER;
                break;
            case Define.LeaderSkillType.ENEMY_WEAKEN_CRITICAL_HIT:
                theAnimationType = AnimationType.ENEMY_WEAKER;
                break;
            case Define.LeaderSkillType.ENEMY_WEAKEN_MOVESPEED:
                theAnimationType = AnimationType.ENEMY_WEAKER;
                break;
            case Define.LeaderSkillType.ENEMY_WEAKEN_SPLASH_RANGE:
                theAnimationType = AnimationType.ENEMY_WEAKER;
                break;
            case Define.LeaderSkillType.ENEMY_WEAKEN_ATTACK_RANGE:
                theAnimationType = AnimationType.ENEMY_WEAKER;
                break;
            case Define.LeaderSkillType.ENEMY_WEAKEN_STUN_TIME:
                theAnimationType = AnimationType.ENEMY_WEAKER;
                break;
        }

        return theAnimationType;
    }
}
