/*
 * Plain data classes describe an enemy spawn schedule: EnemiesSpawnInfo holds stage values and a
 * list of EnemySpawnInfo entries, and each entry holds a list of named Conditions.
 * InitEnemiesSpawnInfo must run first, since it gives each entry its list index as id and sets its
 * spawn cap. Callers then ask an entry for its delay, its complex rule gate and its previous-spawn
 * gate. The rule checks read live unit counts and tower state from singleton managers.
 */
using System.Collections.Generic;
using UnityEngine;

public enum SpawnCondition
{
	lessThanEnemies,
	spawnRanger,
	rangerStars,
	delay,
	rangerPosition,
	previousSpawnsCompleted,
	towerHealth,
	waitForTargetUnitDeath
}


public enum AttackType
{
	None,
	Ally,
	Enemy,
	Both
}

public class Condition
{
	public string 	condition	{ get; set; }
	public double 	value 		{ get; set; }
	
	/// <summary>
	/// Parses the stored name into SpawnCondition. Enum.Parse is case-sensitive here and throws for
	/// a name that is not in the enum.
	/// </summary>
	public SpawnCondition CastCondition()
	{
		return (SpawnCondition)System.Enum.Parse(typeof(SpawnCondition), condition);
	}
}

public class EnemySpawnInfo
{
	public int				IDEnemySpawn_ 			{ get; set; }
	public int 				multiplierStats 		{ get; set; }
	public int				idEnemy_ 				{ get; set; }
	public int				spawnAmount_ 			{ get; set; }
	public int				level_					{ get; set; }
	public double			spawnRepeatTime_	 	{ get; set; }
	public int				spawnRepeat_ 			{ get; set; }
	public List<Condition>	conditions_ 			{ get; set; }
	public bool				readyToSpawn_ 			{ get; set; }
	public bool				delayReadyToSpawn_ 		{ get; set; }
	public int				countEnemySpawn_ 		{ get; set; }
	public bool				complexRulesCarryOut_;
	public bool				delayOnlyOnce_			{ get; set; }
	public bool				firstUnitSpawn_			{ get; set; }

	private int				maxCount_;

	public int MaxCount_
	{
		get
		{
			return maxCount_;
		}
	}
	
	/// <summary>
	/// Resets spawn state and sets the cap to spawnRepeat_ times spawnAmount_, so 3 repeats of 4
	/// gives 12. If spawnRepeat_ is zero or less, only an error is logged and maxCount_ keeps its
	/// earlier value. On a fresh object that value is 0, so IsMaxCountReached is true at once.
	/// </summary>
	public void InitEnemySpawnInfo( int id )
	{
		IDEnemySpawn_ 			 			= id;
		firstUnitSpawn_						= true;
		countEnemySpawn_ 		 			= 0;
		readyToSpawn_ 			 			= true;
		delayReadyToSpawn_ 		 			= true;
		complexRulesCarryOut_ 	 			= false;
		delayOnlyOnce_			 			= false;

		if(spawnRepeat_ > 0)
		{
			maxCount_ = spawnRepeat_ * spawnAmount_;
		}
		else
		{
			CLog.Log("wrong eneyspawn info check spawnRepeat", CLog.LEVEL.ERROR);
		}
	}

	public bool IsMaxCountReached()
	{
		if(countEnemySpawn_ >= maxCount_)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Returns the value of the first delay condition while delayReadyToSpawn_ is set. It returns
	/// -1 when there is no delay condition or the flag is cleared.
	/// </summary>
	public float CheckTimeRules()
	{
		for(int i = 0; i < conditions_.Count; ++i)
		{
			if(conditions_[i].CastCondition() == SpawnCondition.delay && delayReadyToSpawn_)
			{
				return (float)conditions_[i].value;
			}
		}
		
		return -1;
	}

	/// <summary>
	/// Every condition must pass, and the first one that fails returns false. A rangerStars
	/// condition always fails. Delay and previousSpawnsCompleted conditions are not checked here.
	/// </summary>
	public bool CheckComplexRules()
	{
		for(int i = 0; i < conditions_.Count; ++i)
		{	
			if(conditions_[i].CastCondition() == SpawnCondition.rangerStars)
			{
				return false;
			}

			if(conditions_[i].CastCondition() == SpawnCondition.rangerPosition && !CheckRangerPosition(conditions_[i].value))
			{
				return false;
			}
			
			if(conditions_[i].CastCondition() == SpawnCondition.lessThanEnemies && !RuleLessThanEnemies((int)conditions_[i].value))
			{
				return false;
			}
			
			if(conditions_[i].CastCondition() == SpawnCondition.spawnRanger && !RuleRangersCount((int)conditions_[i].value))
			{
				return false;
			}

			if(conditions_[i].CastCondition() == SpawnCondition.towerHealth && !RuleEnemyTowerLife((int)conditions_[i].value))
			{
				return false;
			}

			if(conditions_[i].CastCondition() == SpawnCondition.waitForTargetUnitDeath && !WaitForTargetUnitDeath((int)conditions_[i].value))
			{
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Only the first previousSpawnsCompleted condition counts. It passes when this entry heads the
	/// list and the enemy manager counts exactly one unit. The condition is then removed, so later
	/// calls pass without checking again. Entries without this condition always pass.
	/// </summary>
	public bool CheckPreviousSpawnRule(EnemiesSpawnInfo enemiesSpawnInfo)
	{
		for(int i = 0; i < conditions_.Count; ++i)
		{
			if(conditions_[i].CastCondition() == SpawnCondition.previousSpawnsCompleted)
			{
				if(enemiesSpawnInfo.IsTheFirstElement(IDEnemySpawn_) && Singleton<GameManager>.Instance.GetEnemyUnitManager().GetCurrentUnitCount() == 1)
				{
					Debug.Log("next phase");
					Singleton<BattleDataController>.Instance.GetCurrentBattleLog().AddPreviousSpawnsComplete();
					conditions_.Remove(conditions_[i]);
					return true;
				}

				return false;
			}
		}
		
		return true;
	}

	private bool RuleRangersCount(int value)
	{
		// One is subtracted from the player unit count before comparing, so with 4 units counted
		// and a value of 3 the rule passes.
		int countPlayerUnits = Singleton<GameManager>.Instance.GetPlayerUnitManager().GetCurrentUnitCount() - 1;
		if(countPlayerUnits >= value)
		{
			return true;
		}
		
		return false;
	}
	
	private bool RuleLessThanEnemies(int value)
	{
		int countEnemyUnits = Singleton<GameManager>.Instance.GetEnemyUnitManager().GetCurrentUnitCount();
		if (countEnemyUnits < value)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Needs more than one player unit. It measures the closest player unit's distance from the
	/// player tower as a percent of the distance between the two towers. For example, 20 over 50
	/// gives 40, which passes for a value of 30 but not for 40.
	/// </summary>
	private bool CheckRangerPosition(double value)
	{	
		if(Singleton<GameManager>.Instance.GetPlayerUnitManager().GetCurrentUnitCount() > 1)
		{
			Vector3 towerPosition = Singleton<GameManager>.Instance.GetPlayerUnitManager().GetTowerUnit().transform.position;
			Vector3 enemyTowerPosition = Singleton<GameManager>.Instance.GetEnemyUnitManager().GetTowerUnit().transform.position;
			Vector3 closestUnitPosition = Singleton<GameManager>.Instance.GetPlayerUnitManager().GetClosestUnit().transform.position;
			
			float distanceToEnemyTower = Vector3.Distance(towerPosition, enemyTowerPosition);
			float distanceToClosestUnit = Vector3.Distance(towerPosition, closestUnitPosition);
			
			return (distanceToClosestUnit / distanceToEnemyTower * 100) > value;
		}
		
		return false;
	}

	private bool RuleEnemyTowerLife(int value)
	{
		int enemyTowerHP = Singleton<GameManager>.Instance.GetEnemyUnitManager().GetTowerUnit().hp_;
		
		// Current tower HP as a rounded percent of enemyTowerMaxHP_: 300 of 1000 gives 30, which
		// passes for any value of 30 or more.
		int enemyTowerCurrentHP = Mathf.RoundToInt((enemyTowerHP / (float)Singleton<EnemiesSpawnManager>.Instance.enemiesSpawnInfo.enemyTowerMaxHP_) * 100);
		
		if (enemyTowerCurrentHP <= value)
		{
			return true;
		}
		
		return false;
	}

	private bool WaitForTargetUnitDeath(int value)
	{
		if(Singleton<GameManager>.Instance.GetEnemyUnitManager().GetDeathUnitCount(value) > 0)
		{
			return true;
		}
		
		return false;
	}
}

[System.Serializable]
public class EnemiesSpawnInfo
{
	public int difficulty = 1;

	public List<EnemySpawnInfo>	enemiesSpawnInfo 	{ get; set; }
	public int					enemyTowerMaxHP_  	{ get; set; }
	public int  				stageSize_			{ get; set; }
	public int                  stageIndex_			{ get; set; }
	public int                  backgroundIndex_	{ get; set; }
	public int                  enemyTowerUnitID_	{ get; set; }
	
	public void InitEnemiesSpawnInfo()
	{
		for(int i = 0; i < enemiesSpawnInfo.Count; ++i)
		{
			enemiesSpawnInfo[i].InitEnemySpawnInfo(i);
		}
	}

	/// <summary>
	/// An index past the end is ignored. Ids were set from list positions at init, so after a
	/// removal they no longer match list indices.
	/// </summary>
	public void DeleteEnemy(int index)
	{
		if(enemiesSpawnInfo.Count <= index)
		{
			return;
		}

		enemiesSpawnInfo.RemoveAt(index);
	}

	public bool IsTheFirstElement(int idElement)
	{
		if(idElement == enemiesSpawnInfo[0].IDEnemySpawn_)
		{
			return true;
		}

		return false;
	}
}
