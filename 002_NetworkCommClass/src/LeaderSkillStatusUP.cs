/*
 * Raises one stat on myTeam_'s own units, picked by statusType and scaled by the skill's current
 * percentage value. ActiveSkill turns that value into a fraction, writes it through SetBuff into
 * each live unit's info (with an icon), into the team's unit info list and into its friend unit
 * info list, applies the settings once, and for the player's own team adds a screen effect for
 * cool time or sigen. DeActiveSkill removes those effects and icons, writes 0 into the same three
 * sets and reapplies.
 */
using UnityEngine;

public class LeaderSkillStatusUP : LeaderSkill
{
	public enum STATUS_TYPE
	{
		ATTACK_POWER = 0,
		ATTACK_RANGE,
		MOVESPEED,
		COOLTIME,
		SIGEN,
		STUN_TIME ,
		FALLDOWN_DISTANCE ,
		SPLASH_RANGE ,
		CRITICAL_HIT ,
		DROP_SIGEN ,
	};

	public STATUS_TYPE statusType;

	public LeaderSkillStatusUP(STATUS_TYPE type)
	{
		statusType = type;
	}

	/// <summary>
	/// A nonzero rate tags the info with this skill's type and 0 clears it to MAX_COUNT;
	/// FALLDOWN_DISTANCE has no case and the DROP_SIGEN case is empty, so for those two only the
	/// tag changes.
	/// </summary>
	void SetBuff(UnitInfoForBattle info, float rate)
	{
		if ( rate != 0f)
			info.receiving_leader_skill_id = CastLeaderSkill(statusType);
		else
			info.receiving_leader_skill_id = Define.LeaderSkillType.MAX_COUNT;

		switch(statusType)
		{		
		case STATUS_TYPE.ATTACK_POWER :
			info.SetBuffAttackPower(rate);
			break;
		case STATUS_TYPE.ATTACK_RANGE :
			// Only ranged and support-range units get the attack range bonus; melee infos are
			// still tagged with the skill id above.
			if (info.type == Define.RangeProperty.RANGE ||
				info.type == Define.RangeProperty.SUPPORT_RANGE)
			{
				info.SetBuffAttackRange(rate);
			}
			break;
		case STATUS_TYPE.MOVESPEED :
			info.SetBuffMoveSpeed(rate);
			break;
		case STATUS_TYPE.COOLTIME :
			// Cool time, sigen and stun time take the negated rate, so a value of 30 passes -0.3
			// and lowers them.
			info.SetBuffCoolTime(-rate);
			break;
		case STATUS_TYPE.SIGEN :
			info.SetBuffSigen(-rate);
			break;
		case STATUS_TYPE.STUN_TIME :
			info.SetBuffStunTime(-rate);
			break;
		case STATUS_TYPE.SPLASH_RANGE :
			info.SetBuffSplashRange(rate);
			break;
		case STATUS_TYPE.CRITICAL_HIT :
			info.SetBuffCriticalHit(rate);
			break;
		case STATUS_TYPE.DROP_SIGEN :
			break;
		}
	}


	public override void ActiveSkill()
	{
		CLog.Log("LeaderSkill PowerUP Active",CLog.LEVEL.NORMAL);
		// 0f ~ 100f
		float rate = leaderSkillInfo_.GetCurrentValue() * 0.01f;
		Define.LeaderSkillType effectType = CastLeaderSkill(statusType);
		bool isCreateIcon = false;

		foreach(Unit unit in myTeam_.GetUnitList()) 
		{
			var info = unit.GetUnitInfo();
			if (info == null)
			{
				if (!MomoUtil.IsTowerUnit (unit.unitId))
				{
					Debug.LogError("unit info is null! unitId : " + unit.unitId);
				}
				continue;
			}

			SetBuff(info, rate);
			// isCreateIcon is only set after this loop, so each unit with info gets an icon here.
			if( !isCreateIcon )
				Singleton<LeaderSkillController>.Instance.CreateIconSKill(unit, effectType);
		}

		foreach(UnitInfoForBattle info in myTeam_.GetUnitInfoList().Values) 
		{
			SetBuff(info, rate);
		}

		foreach(UnitInfoForBattle info in myTeam_.GetFriendUnitInfoList().Values)
		{
			SetBuff(info, rate);
		}
		myTeam_.ApplyBuffSetting();
		
		// The screen-level cool time icon or sigen effect appears only when the buffed team is the
		// player's own unit manager.
		if(Singleton<GameManager>.Instance.playerUnitManager_ == myTeam_
		   && effectType == Define.LeaderSkillType.MYTEAM_BUFF_COOLTIME )
		{
			IconAnimationController.CreateCoolTimeIcon();
			isCreateIcon = true;
		}
		else if(Singleton<GameManager>.Instance.playerUnitManager_ == myTeam_
		        && effectType == Define.LeaderSkillType.MYTEAM_BUFF_SIGEN)
		{
			Singleton<LeaderSkillController>.Instance.CreateSigenUIEffect();
			isCreateIcon = true;
		}

		Singleton<SoundManager>.Instance.PlayEffectLoop(SOUND.EFFECT_LEADERSKILL);
	}

	public override void DeActiveSkill()
	{
		CLog.Log("LeaderSkillPowerUP DeActive",CLog.LEVEL.NORMAL);
		Define.LeaderSkillType effectType = CastLeaderSkill(statusType);
		
		// Cool time and sigen also remove their UI icon; the per-unit icons go in the loop below.
		if(effectType == Define.LeaderSkillType.MYTEAM_BUFF_COOLTIME)
		{
			IconAnimationController.DeleteCoolTimeIcon();
		}
		else if(effectType == Define.LeaderSkillType.MYTEAM_BUFF_SIGEN)
		{
			Singleton<LeaderSkillController>.Instance.DeleteSigenUIEffect();
		}
		Singleton<SoundManager>.Instance.StopEffectLoop(SOUND.EFFECT_LEADERSKILL);
		
		foreach(Unit unit in myTeam_.GetUnitList()) 
		{
			var info = unit.GetUnitInfo();
			if (info == null)
			{
				continue;
			}

			// A rate of 0 clears both the tag and the stat bonus.
			SetBuff(info, 0f);
			Singleton<LeaderSkillController>.Instance.DespawnSkillIcon(unit.gameObject);
		}
		
		foreach(UnitInfoForBattle info in myTeam_.GetUnitInfoList().Values) 
		{
			SetBuff(info, 0f);
		}
		
		foreach(UnitInfoForBattle info in myTeam_.GetFriendUnitInfoList().Values)
		{
			SetBuff(info, 0f);
		}
		myTeam_.ApplyBuffSetting();
		Singleton<SoundManager>.Instance.StopEffectLoop(SOUND.EFFECT_LEADERSKILL);
	}

	Define.LeaderSkillType CastLeaderSkill(STATUS_TYPE status_stype)
	{
		if( status_stype == STATUS_TYPE.ATTACK_POWER)
			return Define.LeaderSkillType.MYTEAM_BUFF_ATTACK_POWER;
		else if( status_stype == STATUS_TYPE.ATTACK_RANGE)
			return Define.LeaderSkillType.MYTEAM_BUFF_ATTACK_RANGE;
		else if( status_stype == STATUS_TYPE.COOLTIME)
			return Define.LeaderSkillType.MYTEAM_BUFF_COOLTIME;
		else if( statusType == STATUS_TYPE.CRITICAL_HIT)
			return Define.LeaderSkillType.MYTEAM_BUFF_CRITICAL_HIT;
		else if( statusType == STATUS_TYPE.MOVESPEED)
			return Define.LeaderSkillType.MYTEAM_BUFF_MOVESPEED;
		else if( statusType == STATUS_TYPE.SIGEN)
			return Define.LeaderSkillType.MYTEAM_BUFF_SIGEN;
		else if( statusType == STATUS_TYPE.SPLASH_RANGE)
			return Define.LeaderSkillType.MYTEAM_BUFF_SPLASH_RANGE;
		else if( statusType == STATUS_TYPE.STUN_TIME)
			return Define.LeaderSkillType.MYTEAM_BUFF_STUN_TIME;
		else if( statusType == STATUS_TYPE.DROP_SIGEN)
			return Define.LeaderSkillType.MYTEAM_BUFF_DROP_SIGEN;
		
		// Also the result for FALLDOWN_DISTANCE, which has no branch, so that stat is tagged
		// MAX_COUNT even while active.
		return Define.LeaderSkillType.MAX_COUNT;
	}

}
