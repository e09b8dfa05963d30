/*
 * Runs one side's units in battle: it builds the per-team unit info dictionaries from battle data,
 * spawns tower and regular units from the "UnitPool" pool, keeps the list of live units and
 * returns dead ones to the pool while counting deaths per unit id. StartManager starts a repeating
 * check that finds which unit stands nearest the opposing tower and re-sorts the unit list by
 * distance to it; StopManager and Reset cancel that check. Freeze, slow and invincible are applied
 * to every current unit and timed down in Update, and units spawned while one runs receive the
 * remaining time. The sorting order counters in the static rangersLayerOrder are shared by every
 * UnitManager instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MomoAction;
using UnityEngine;
using PathologicalGames;

public class UnitManager : MonoBehaviour {

	/// <summary>
	/// Each spawn moves a lane's sorting counter forward by this step, and SpawnUnit wraps the
	/// counter to 0 once it passes the limit: 32760 + 10 = 32770 &gt; 32766, so it becomes 0.
	/// </summary>
	const int SORTING_ORDER_RESERVE = 10;
	const int LIMIT_SORTING_ORDER = 32766;
	
	/// <summary>
	/// Keyed by unit id. SpawnUnit reads it with the indexer, so spawning an id that was never
	/// loaded here throws KeyNotFoundException.
	/// </summary>
	Dictionary<int, UnitInfoForBattle> unitInfoList = new Dictionary<int, UnitInfoForBattle>();
	Dictionary<int, UnitInfoForBattle> friendUnitInfoList = new Dictionary<int, UnitInfoForBattle>();
	
	List<Unit> unitList_ = null;
	List<MoveableUnit> moveableUnitList_ = null;
	
	/// <summary>
	/// Set by InvokeCheckClosestUnit; null before its first run and after Reset, where
	/// GetClosestUnit falls back to the tower.
	/// </summary>
	Unit currentClosestUnit_ = null;
	UnitManager enemyManager_ = null;
	Unit towerUnit_ = null;

	/// <summary>
	/// Each mode pairs a flag with a time counted up toward a target; spawns use target minus
	/// current as remaining time, so a 3 s freeze with 1.2 s gone gives a new unit 1.8 s.
	/// </summary>
	bool bFreezeMode = false;
	float targetFreezeTime = 0f;
	float curFreezeTime = 0f;
	
	bool bSlowMode = false;
	float targetSlowTime = 0f;
	float curSlowTime = 0f;

	bool bInvincibleMode = false;
	float targetInvincibleTime = 0f;
	float curInvincibleTime = 0f;

	/// <summary>
	/// Incremented in ReleaseUnit and cleared only by Reset; ids that never died are absent, and
	/// GetDeathUnitCount returns 0 for them.
	/// </summary>
	Dictionary<int, int> unitDeathLogCountDic = new Dictionary<int, int>();	// <unitID, count>

	//layers objects
	public static RangerLayersOrder rangersLayerOrder;
	/// <summary>
	/// Both rates stay set after their setters run and are applied again to every unit SpawnUnit
	/// creates later.
	/// </summary>
	private float penaltyHpReduceRate;
	private float increaseAttackPowerRate;
	
	[HideInInspector]
	public bool isTornadoActive = false;
	
	// Use this for initialization
	void Awake() {
		// Created here so every other method can use the lists without null checks.
		unitList_ = new List<Unit>();
		moveableUnitList_ = new List<MoveableUnit>();
		
		// Replaces the static counters, so this also resets the lanes of the other manager.
		ResetOrderLayers();
	}
	
	// Use this for initialization
	void Start () {
		
	}

	/// <summary>
	/// Both unitInfoList and friendUnitInfoList are cleared here. Dictionary.Add throws on a
	/// repeated id, so every team list skips duplicate ids.
	/// </summary>
	public void StartManager()
	{
        unitInfoList.Clear();
        friendUnitInfoList.Clear();
        ResetOrderLayers();

        // In friend battles the enemy-side manager loads the friend battle units; in other battles
        // the player manager loads its own and friend teams and the other manager loads enemy
        // spawn info.
        Define.BattleType battleType = Singleton<BattleDataController>.Instance.GetBattleType();
		if( battleType == Define.BattleType.FRIEND_BATTLE)
		{
			if( this == Singleton<GameManager>.Instance.GetEnemyUnitManager())
			{
				var friendUnitData = Singleton<BattleDataController>.Instance.GetFriendBattleUnitData();
				for(int i = 0; i < friendUnitData.Count; i++)
				{
					if( friendUnitData[i] == null || unitInfoList.ContainsKey(friendUnitData[i].UnitId) == true)
						continue;
					unitInfoList.Add( friendUnitData[i].UnitId, MomoUtil.CreateCloneUnitInfo( friendUnitData[i].GetUnitInfo() ));
				}
			}
			else
			{
				List<PlayerUnitData> myTeamData = Singleton<BattleDataController>.Instance.GetMyTeamList();
				foreach(PlayerUnitData unitData in myTeamData)
				{
					if( unitData == null || unitInfoList.ContainsKey(unitData.UnitId) == true)
						continue;
					unitInfoList.Add( unitData.UnitId, MomoUtil.CreateCloneUnitInfo( unitData.GetUnitInfo() ));
				}
				if( Singleton<BattleDataController>.Instance.GetFriendTeamData() != null)
				{
					List<PlayerUnitData> friendTeamData = Singleton<BattleDataController>.Instance.GetFriendTeamData().GetTeamUnitList();
					foreach(PlayerUnitData unitData in friendTeamData)
					{
						if( unitData == null || friendUnitInfoList.ContainsKey(unitData.UnitId) == true)
							continue;
						friendUnitInfoList.Add( unitData.UnitId, MomoUtil.CreateCloneUnitInfo(unitData.GetUnitInfo()) );
					}
				}
			}
		}
		else
		{
			if( this == Singleton<GameManager>.Instance.GetPlayerUnitManager() )
			{
				List<PlayerUnitData> myTeamData = Singleton<BattleDataController>.Instance.GetMyTeamList();
				foreach(PlayerUnitData unitData in myTeamData)
				{
					if( unitData == null || unitInfoList.ContainsKey(unitData.UnitId) == true)
						continue;
					unitInfoList.Add( unitData.UnitId, MomoUtil.CreateCloneUnitInfo(unitData.GetUnitInfo()) );
				}
                if( Singleton<BattleDataController>.Instance.GetFriendTeamData() != null)
                {
				    List<PlayerUnitData> friendTeamData = Singleton<BattleDataController>.Instance.GetFriendTeamData().GetTeamUnitList();
				    foreach(PlayerUnitData unitData in friendTeamData)
				    {
					    if( unitData == null || friendUnitInfoList.ContainsKey(unitData.UnitId) == true)
						    continue;
					    friendUnitInfoList.Add( unitData.UnitId, MomoUtil.CreateCloneUnitInfo(unitData.GetUnitInfo()) );

                    }
				}
			}
			else
			{
                // Enemy entries are stored as returned by GetUnitInfoData, without the
                // CreateCloneUnitInfo call the other branches use; repeated enemy ids are skipped.
                List<EnemySpawnInfo> enemyListInfo = Singleton<BattleDataController>.Instance.GetEnemiesSpawnInfo().enemiesSpawnInfo;
                foreach (EnemySpawnInfo Enemyinfo in enemyListInfo)
                {
                    if (!unitInfoList.ContainsKey(Enemyinfo.idEnemy_))
                        unitInfoList.Add(Enemyinfo.idEnemy_, Singleton<BattleDataController>.Instance.GetUnitInfoData()[Enemyinfo.idEnemy_]);
                }
			}

		}
		// First check runs after 1 s, then every 0.25 s until CancelInvoke.
		InvokeRepeating("InvokeCheckClosestUnit", 1.0f, 0.25f);
	}

	public void StopManager()
	{
		CancelInvoke();
	}

	public Dictionary<int, UnitInfoForBattle> GetUnitInfoList()
	{
		return unitInfoList;
	}

	public Dictionary<int, UnitInfoForBattle> GetFriendUnitInfoList()
	{
		return friendUnitInfoList;
	}

	/// <summary>
	/// Returns every unit to the pool and empties the lists, death counts and the repeating check.
	/// Mode timers, the HP penalty rate and the attack increase rate are left as they are.
	/// </summary>
	public void Reset()
	{
		foreach( Unit unit in unitList_ )
		{
			// The magic state array is dropped before ClearValues on each pooled unit.
			unit.currentMagicStateBitArray_ = null;
			unit.ClearValues();
			PoolManager.Pools["UnitPool"].Despawn(unit.transform);
		}
		moveableUnitList_.Clear();
		unitList_.Clear();

		unitDeathLogCountDic.Clear();

		StopManager();
		towerUnit_ = null;
		currentClosestUnit_ = null;
	}

	public Unit GetTowerUnit()
	{
		return towerUnit_;
	}

	/// <summary>
	/// Picks the candidate by horizontal distance to the opposing tower, then sorts unitList_ by 3D
	/// distance to it. The comparer multiplies the distance difference by 10 and truncates to int,
	/// so units closer than 0.1 apart compare equal: 5.34 vs 5.28 gives 0.6, truncated to 0.
	/// </summary>
	void InvokeCheckClosestUnit()
	{
		
		// Without an opposing tower the check logs an error and returns, leaving
		// currentClosestUnit_ as it was.
		if( Singleton<GameManager>.Instance.GetAnotherUnitManager(this).GetTowerUnit() == null)
		{
			CLog.Log("Tower Unit is null", CLog.LEVEL.ERROR);
			return;
		}
		Vector3 enemyTowerPosition = Singleton<GameManager>.Instance.GetAnotherUnitManager(this).GetTowerUnit().GetPosition();
		// Own tower is the starting candidate; a living unit replaces it only when strictly
		// nearer, e.g. tower at 10 and a unit at 4 makes the unit the closest.
		currentClosestUnit_ = GetTowerUnit();
		
		float d = MomoUtil.GetDistanceHorizon( currentClosestUnit_.GetPosition(), enemyTowerPosition);
		
		for( int i = 0;i < unitList_.Count; i++)
		{
			if( unitList_[i].IsDie() == false &&
				MomoUtil.GetDistanceHorizon( enemyTowerPosition, unitList_[i].GetPosition()) < d)
			{
				currentClosestUnit_ = unitList_[i];
				d = MomoUtil.GetDistanceHorizon( enemyTowerPosition, unitList_[i].GetPosition());
			}
		}

		//정렬해두자. 마법사 타워 공격시에 문제가 된다.
		unitList_.Sort(delegate(Unit a, Unit b) { return  (int)((Vector3.Distance(enemyTowerPosition, a.transform.position) - Vector3.Distance(enemyTowerPosition, b.transform.position))*10); });
	}

	/// <summary>
	/// Only counts the mode timers down; the units themselves got their state and duration when the
	/// mode started or when they spawned.
	/// </summary>
	void Update()
	{
		FreezeModeUpdate();
		SlowModeUpdate();
		InvincibleModeUpdate();
	}
	
	void FreezeModeUpdate()
	{
		// A mode ends on the first frame its elapsed time exceeds the target, and the counter goes
		// back to 0 for the next call.
		if( bFreezeMode == false)
			return;
		curFreezeTime += Time.deltaTime;
		if( curFreezeTime > targetFreezeTime)
		{
			bFreezeMode = false;
			curFreezeTime = 0;
		}
	}

	void SlowModeUpdate()
	{
		if( bSlowMode == false)
			return;

		curSlowTime += Time.deltaTime;
		if( curSlowTime > targetSlowTime)
		{
			bSlowMode = false;
			curSlowTime = 0;
		}
	}

	void InvincibleModeUpdate()
	{
		if( bInvincibleMode == false)
			return;
		curInvincibleTime += Time.deltaTime;
		if( curInvincibleTime > targetInvincibleTime)
		{
			bInvincibleMode = false;
			curInvincibleTime = 0;
		}
	}


	/// <summary>
	/// Calling again restarts the timer, so the new time replaces whatever was left.
	/// </summary>
	public void FreezeAllUnit(float time)
	{
		bFreezeMode = true;
		curFreezeTime = 0;
		targetFreezeTime = time;
		for( int i = 0; i < unitList_.Count; i++)
		{
			unitList_[i].SetMagicState( Unit.UNIT_MAGIC_STATE.FREEZE, time);
		}
	}

	public void SlowAllUnit(float time)
	{
		bSlowMode = true;
		curSlowTime = 0;
		targetSlowTime = time;
		for( int i = 0; i < unitList_.Count; i++)
		{
			unitList_[i].SetMagicState( Unit.UNIT_MAGIC_STATE.SLOW, time);
		}
	}

	public void InvincibleAllUnit(float time)
	{
		bInvincibleMode = true;
		curInvincibleTime = 0;
		targetInvincibleTime = time;
		for( int i = 0; i < unitList_.Count; i++)
		{
			unitList_[i].SetMagicState( Unit.UNIT_MAGIC_STATE.INVINCIBLE, time);
		}
	}
	/// <summary>
	/// Blinks live non-tower units, and also any unit whose magic state array has index 2 set; that
	/// index is read only when the first condition fails.
	/// </summary>
	public void BlinkAllUnits(float time, float blinkGapTime)
	{
		for( int i = 0; i < unitList_.Count; i++)
		{
			if( (unitList_[i].IsDie() == false && unitList_[i].isTower() == false) ||
				unitList_[i].currentMagicStateBitArray_[2])
				unitList_[i].BlinkEffect(time, blinkGapTime);
		}
	}
	public void StopBlinkAllunits()
	{
		for( int i = 0; i < unitList_.Count; i++)
		{
			if( unitList_[i].IsDie() == false )
				unitList_[i].StopBlinkEffect();
		}
	}
	public List<Unit> GetUnitList()
	{
		return unitList_;
	}

	public List<MoveableUnit> GetMoveableUnitList()
	{
		return moveableUnitList_;
	}

	public void ApplyBuffSetting()
	{
		for( int i = 0; i < unitList_.Count; i++)
		{
			unitList_[i].UnitStatusApply();
		}
	}

	/// <summary>
	/// Tower units always go on "Units0" at depth 0 and receive null unit info; the caller still
	/// has to pass the result to SetTowerUnit. Lane 0's counter advances here with no wrap check.
	/// </summary>
	public Unit SpawnTowerUnit(Transform prefab, Vector3 pos, float modifyColor)
	{
		Transform t = PoolManager.Pools["UnitPool"].Spawn(prefab, pos, Quaternion.identity);
		if( t == null)
		{
			CLog.Log("spawn unit is null", CLog.LEVEL.ERROR);
			return null;
		}
		
		Unit unit = t.GetComponent<Unit>();
		if( unit == null)
		{
			CLog.Log("spawn unit is null 2", CLog.LEVEL.ERROR);
			return null;
		}
		
		unit.SetDepth(unit.gameObject, 0, "Units0");
        
		rangersLayerOrder.layerRangers_0 += SORTING_ORDER_RESERVE;
		
		unit.SetSpriteColor(Color.white);
		
        // Only ids strictly between 100000 and 110000 are tinted, each channel multiplied by
        // modifyColor, e.g. 0.8 scales r, g and b by 0.8.
        if( unit.unitId > 100000 && unit.unitId < 110000)
            unit.SetSpriteColor(new Color( unit.GetSpriteRenderer().color.r * modifyColor, unit.GetSpriteRenderer().color.g * modifyColor, unit.GetSpriteRenderer().color.b * modifyColor));
		else
			unit.SetSpriteColor(Color.white);
		
        unit.InitUnit(this, null);
		unitList_.Add(unit);
		
		// A tower spawned during a running mode gets only its remaining time.
		if( bFreezeMode == true)
		{
			unit.SetMagicState( Unit.UNIT_MAGIC_STATE.FREEZE, targetFreezeTime - curFreezeTime);
		}
		if( bSlowMode == true )
		{
			unit.SetMagicState( Unit.UNIT_MAGIC_STATE.SLOW, targetSlowTime - curSlowTime);
		}
		if( bInvincibleMode == true)
		{
			unit.SetMagicState( Unit.UNIT_MAGIC_STATE.INVINCIBLE, targetInvincibleTime - curInvincibleTime);
		}
		
		return unit;
	}

	/// <summary>
	/// Needs the tower set first, otherwise returns null. The spawn point starts 0.75 units ahead
	/// of the tower along its direction.
	/// </summary>
	public Unit SpawnUnit(Transform prefab, int unitId, bool bFriendUnitSpawn = false)
	{
		if (towerUnit_ == null)
			return null;

        Debug.Log("spawn unit : " + unitId);
		
		//setting offset position
		float offset = 0.75f;
		Vector3 spawnPositon = towerUnit_.GetPosition() + (Vector3.right * (float)towerUnit_.direction * offset);
		
		//setting layer and offset position randomly
		int ran = UnityEngine.Random.Range(0, 3);
		string layer = "Units" + ran;
		
		int sortingLayer = 1;
		
		switch(ran){
			case 0:
				rangersLayerOrder.layerRangers_0 += SORTING_ORDER_RESERVE;
				if(rangersLayerOrder.layerRangers_0 > LIMIT_SORTING_ORDER)
					rangersLayerOrder.layerRangers_0 = 0;
				sortingLayer = rangersLayerOrder.layerRangers_0;
				break;
			case 1:
				spawnPositon.y -= 0.15f;
				rangersLayerOrder.layerRangers_1 += SORTING_ORDER_RESERVE;
				if(rangersLayerOrder.layerRangers_1 > LIMIT_SORTING_ORDER)
					rangersLayerOrder.layerRangers_1 = 0;
				sortingLayer = rangersLayerOrder.layerRangers_1;
				break;
			case 2:
				spawnPositon.y -= 0.30f;
				rangersLayerOrder.layerRangers_2 += SORTING_ORDER_RESERVE;
				if(rangersLayerOrder.layerRangers_2 > LIMIT_SORTING_ORDER)
					rangersLayerOrder.layerRangers_2 = 0;
				sortingLayer = rangersLayerOrder.layerRangers_2;
				break;
		}
		
		Transform t = PoolManager.Pools["UnitPool"].Spawn(prefab, spawnPositon, Quaternion.identity);
		if( t == null)
		{
			CLog.Log("spawn unit is null", CLog.LEVEL.ERROR);
			return null;
		}
		Unit unit = t.GetComponent<Unit>();
		if( unit == null)
		{
			CLog.Log("spawn unit is null 2", CLog.LEVEL.ERROR);
			return null;
		}
		
		// Units get a CreateCloneUnitInfo result from the friend or own dictionary, chosen by
		// bFriendUnitSpawn.
		if( bFriendUnitSpawn)
			unit.InitUnit(this, MomoUtil.CreateCloneUnitInfo(friendUnitInfoList[unitId]));
		else
        	unit.InitUnit(this, MomoUtil.CreateCloneUnitInfo(unitInfoList[unitId]));
		
		// The unit goes into unitList_ even without a MoveableUnit component; only movable ones
		// get lane depth and enter moveableUnitList_.
		MoveableUnit munit = t.GetComponent<MoveableUnit>();
		if( munit != null)
			munit.SetDepth(munit.gameObject, sortingLayer, layer);
		
        unitList_.Add(unit);
		if( munit == null)
		{
			CLog.Log("spawn moveableunit is null", CLog.LEVEL.ERROR);
		}
		else
		{
			moveableUnitList_.Add(munit);
		}
		
		if( bFreezeMode == true)
		{
			unit.SetMagicState( Unit.UNIT_MAGIC_STATE.FREEZE, targetFreezeTime - curFreezeTime);
		}
		if( bSlowMode == true)
		{
			unit.SetMagicState( Unit.UNIT_MAGIC_STATE.SLOW, targetSlowTime - curSlowTime);
		}
		if( bInvincibleMode == true)
		{
			unit.SetMagicState( Unit.UNIT_MAGIC_STATE.INVINCIBLE, targetInvincibleTime - curInvincibleTime);
		}

		// Current HP becomes max minus the truncated penalty share: max 1000 at rate 0.2 gives
		// 800.
		if( penaltyHpReduceRate > 0f)
		{
			unit.SetHp( unit.GetMaxHp(), unit.GetMaxHp() - (int)(unit.GetMaxHp() * penaltyHpReduceRate) );
		}
		// Attack rises by the rate and is rounded: 120 at 0.25 becomes 150.
		if (increaseAttackPowerRate > 0f)
		{
			unit.GetUnitInfo().SetAttackPower(Mathf.RoundToInt(unit.GetUnitInfo().GetAttackPower() + unit.GetUnitInfo().GetAttackPower() * increaseAttackPowerRate));
		}

		if( unit.GetUnitInfo().receiving_leader_skill_id != Define.LeaderSkillType.MAX_COUNT)
		{
			Singleton<LeaderSkillController>.Instance.CreateIconSKill(unit, unit.GetUnitInfo().receiving_leader_skill_id);
		}

		// tempPause copies the opposing manager's tornado flag.
		if( this != Singleton<GameManager>.Instance.GetPlayerUnitManager())
			unit.tempPause = Singleton<GameManager>.Instance.GetPlayerUnitManager().isTornadoActive;
		else
			unit.tempPause = Singleton<GameManager>.Instance.GetEnemyUnitManager().isTornadoActive;
		
		return unit;
	}
	
	/// <summary>
	/// Each call takes the rate from current HP of non-tower units, so calls compound: 500 at 0.1
	/// gives 450, then 405.
	/// </summary>
	public void SetPenaltyHpReduce(float reduceRate){
		penaltyHpReduceRate = reduceRate;
		foreach(Unit unit in unitList_){
			if( MomoUtil.IsTowerUnit(unit.unitId) == false )
				unit.SetHp(unit.GetMaxHp(), unit.hp_ - (int)(unit.hp_* penaltyHpReduceRate));
		}
	}
	
	/// <summary>
	/// Like the HP penalty, repeated calls compound on the already raised attack power of existing
	/// non-tower units.
	/// </summary>
	public void IncreaseAttackPower(float increaseRate)
	{
		increaseAttackPowerRate = increaseRate;
		foreach(Unit unit in unitList_){
			if( MomoUtil.IsTowerUnit(unit.unitId) == false)
			{
				unit.GetUnitInfo().SetAttackPower(Mathf.RoundToInt(unit.GetUnitInfo().GetAttackPower() + unit.GetUnitInfo().GetAttackPower() * increaseRate));
			}
		}
	}

	public void SetTowerUnit(Unit towerunit)
	{
		towerUnit_ = towerunit;
	} 

	public int GetDeathUnitCount(int unitId)
	{
		if( unitDeathLogCountDic.ContainsKey(unitId) == false )
			return 0;
		return unitDeathLogCountDic[unitId];
	}

	/// <summary>
	/// Order: count the death, remove the skill icon, clear and despawn the unit, notify a tower
	/// destroy if this was the raid boss, then remove it from both lists.
	/// </summary>
	public void ReleaseUnit( Unit dieUnit )
	{
		if( unitDeathLogCountDic.ContainsKey(dieUnit.unitId ) == false)
		{
			unitDeathLogCountDic.Add(dieUnit.unitId, 1);
		}
		else
		{
			unitDeathLogCountDic[dieUnit.unitId] = unitDeathLogCountDic[dieUnit.unitId] + 1;
		}
		Singleton<LeaderSkillController>.Instance.DespawnSkillIcon(dieUnit.gameObject);

		dieUnit.ClearValues();
		PoolManager.Pools["UnitPool"].Despawn(dieUnit.transform);
		if( Singleton<BattleDataController>.Instance.GetBattleType() == Define.BattleType.RAID &&
			dieUnit.unitId == Singleton<BattleDataController>.Instance.GetRaidBossUnitId())
		{
			Singleton<GameManager>.Instance.NotifyTowerDestroy(this);
		}

		if( unitList_ == null)
			return;
		unitList_.Remove(dieUnit);
		if( moveableUnitList_ == null)
			return;
		MoveableUnit mdieunit = dieUnit.gameObject.GetComponent<MoveableUnit>();
		if( mdieunit != null)
		{
			moveableUnitList_.Remove(mdieunit);
		}
	}


	public int GetCurrentUnitCount()
	{
		return unitList_.Count;
	}
	
	/// <summary>
	/// Before the first closest check runs, the tower is returned and cached here.
	/// </summary>
	public Unit GetClosestUnit()
	{
		if( currentClosestUnit_ == null)
		{
			currentClosestUnit_ = GetTowerUnit();
		}
		return currentClosestUnit_;
	}

	void OnTowerDestroy()
	{
		Singleton<GameManager>.Instance.NotifyTowerDestroy(this);
	}
	
	/// <summary>
	/// Static, so resetting from any manager restarts all three lane counters at 0.
	/// </summary>
	public static void ResetOrderLayers(){
		rangersLayerOrder = new RangerLayersOrder(0, 0, 0);
	}
}
