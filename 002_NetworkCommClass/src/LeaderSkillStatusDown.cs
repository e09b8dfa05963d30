/*
 * Weakens one stat on the team opposite myTeam_, picked by statusType and scaled by the skill's
 * current percentage value. ActiveSkill turns that value into a fraction, writes it through
 * SetDeBuff into the info of each live unit (adding an icon), into the team's unit info list and
 * into its friend unit info list, then calls ApplyBuffSetting once. DeActiveSkill walks the same
 * three sets with a rate of 0, removes the icons, reapplies and stops the looping sound.
 */
using UnityEngine;

public class LeaderSkillStatusDown : LeaderSkill
{
	public enum STATUS_TYPE
	{
		ATTACK_POWER = 0,
		ATTACK_RANGE,
		MOVESPEED,
		STUN_TIME,
		FALLDOWN_DISTANCE,
		SPLASH_RANGE,
		CRITICAL_HIT,
	};

	public STATUS_TYPE statusType;

	public LeaderSkillStatusDown(STATUS_TYPE type)
	{
		statusType = type;
	}

	/// <summary>
	/// The rate is negated so the shared SetBuff* setters lower stats: a skill value of 20 becomes
	/// 0.2 and then -0.2; a rate of 0 resets receiving_leader_skill_id to MAX_COUNT, which marks
	/// that no skill is applied.
	/// </summary>
	void SetDeBuff(UnitInfoForBattle info, float rate)
	{
		// 0f ~ 1f
		rate = -rate;

		if( rate != 0f)
			info.receiving_leader_skill_id = CastLeaderSkill(statusType);
		else
			info.receiving_leader_skill_id = Define.LeaderSkillType.MAX_COUNT;

		switch(statusType)
		{		
		case STATUS_TYPE.ATTACK_POWER :
			info.SetBuffAttackPower(rate);
			break;
		case STATUS_TYPE.ATTACK_RANGE :
			info.SetBuffAttackRange(rate);
			break;
		case STATUS_TYPE.MOVESPEED :
			info.SetBuffMoveSpeed(rate);
			Debug.Log("Speed Rate: "+rate);
			break;
		case STATUS_TYPE.STUN_TIME :
			// Stun time gets the rate negated back to positive, for example +0.2 for a value of
			// 20, unlike every other stat.
			info.SetBuffStunTime(-rate);
			break;
		case STATUS_TYPE.FALLDOWN_DISTANCE :
			info.SetBuffFalldownDistance(rate);
			break;
		case STATUS_TYPE.SPLASH_RANGE :
			info.SetBuffSplashRange(rate);
			break;
		case STATUS_TYPE.CRITICAL_HIT :
			info.SetBuffCriticalHit(rate);
			break;
		}
	}

	public override void ActiveSkill()
	{
        Debug.Log("LeaderSkillStatusDown");
		// 0f ~ 100f
		float rate = leaderSkillInfo_.GetCurrentValue() * 0.01f;
		Define.LeaderSkillType effectType = CastLeaderSkill(statusType);

		foreach(Unit unit in Singleton<GameManager>.Instance.GetAnotherUnitManager(myTeam_).GetUnitList())
		{
			var info = unit.GetUnitInfo();
			// Units without info are skipped; towers are expected to have none, so only non-tower
			// units are logged as errors.
			if (info == null)
			{
				if (!MomoUtil.IsTowerUnit (unit.unitId))
				{
					Debug.LogError("unit info is null! unitId : " + unit.unitId);
				}
				continue;
			}

			SetDeBuff(info, rate);
			Singleton<LeaderSkillController>.Instance.CreateIconSKill(unit, effectType);
		}

        // The same rate is also written into the stored entries of both info dictionaries, not
        // only into units currently in the unit list.
        foreach (UnitInfoForBattle info in Singleton<GameManager>.Instance.GetAnotherUnitManager(myTeam_).GetUnitInfoList().Values)
		{
			SetDeBuff(info, rate);
		}

		foreach(UnitInfoForBattle info in Singleton<GameManager>.Instance.GetAnotherUnitManager(myTeam_).GetFriendUnitInfoList().Values)
		{
			SetDeBuff(info, rate);
		}
		// Buff settings are applied once, after every info has been updated.
		Singleton<GameManager>.Instance.GetAnotherUnitManager(myTeam_).ApplyBuffSetting();
		Singleton<SoundManager>.Instance.PlayEffectLoop(SOUND.EFFECT_LEADERSKILL);
	}

	public override void DeActiveSkill()
	{
		Define.LeaderSkillType effectType = CastLeaderSkill(statusType);

		foreach(Unit unit in Singleton<GameManager>.Instance.GetAnotherUnitManager(myTeam_).GetUnitList()) 
		{
			var info = unit.GetUnitInfo();
			if (info == null)
			{
				continue;
			}

			SetDeBuff(info, 0f);
			Singleton<LeaderSkillController>.Instance.DespawnSkillIcon(unit.gameObject);
		}

		foreach(UnitInfoForBattle info in Singleton<GameManager>.Instance.GetAnotherUnitManager(myTeam_).GetUnitInfoList().Values) 
		{
            SetDeBuff(info, 0f);
		}

		foreach(UnitInfoForBattle info in Singleton<GameManager>.Instance.GetAnotherUnitManager(myTeam_).GetFriendUnitInfoList().Values)
		{
			SetDeBuff(info, 0f);
		}
		Singleton<GameManager>.Instance.GetAnotherUnitManager(myTeam_).ApplyBuffSetting();
		Singleton<SoundManager>.Instance.StopEffectLoop(SOUND.EFFECT_LEADERSKILL);
	}

	/// <summary>
	/// Maps the stat to its ENEMY_WEAKEN skill type, which is used both as the debuffed info's
	/// skill id and for the unit icon.
	/// </summary>
	Define.LeaderSkillType CastLeaderSkill(STATUS_TYPE status_stype)
	{
		if( status_stype == STATUS_TYPE.ATTACK_POWER)
			return Define.LeaderSkillType.ENEMY_WEAKEN_ATTACK_POWER;
		else if( status_stype == STATUS_TYPE.ATTACK_RANGE)
			return Define.LeaderSkillType.ENEMY_WEAKEN_ATTACK_RANGE;
		else if( statusType == STATUS_TYPE.CRITICAL_HIT)
			return Define.LeaderSkillType.ENEMY_WEAKEN_CRITICAL_HIT;
		else if( statusType == STATUS_TYPE.MOVESPEED)
			return Define.LeaderSkillType.ENEMY_WEAKEN_MOVESPEED;
		else if( statusType == STATUS_TYPE.SPLASH_RANGE)
			return Define.LeaderSkillType.ENEMY_WEAKEN_SPLASH_RANGE;
		else if( statusType == STATUS_TYPE.STUN_TIME)
			return Define.LeaderSkillType.ENEMY_WEAKEN_STUN_TIME;
		else if( statusType == STATUS_TYPE.FALLDOWN_DISTANCE)
			return Define.LeaderSkillType.ENEMY_WEAKEN_FALLDOWN_DISTANCE;

		// Reached only when no branch matches; MAX_COUNT also serves as the no-skill id in
		// SetDeBuff.
		return Define.LeaderSkillType.MAX_COUNT;
	}
}
