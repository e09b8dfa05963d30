/*
 * Runs one side of the battle: per-slot spawn cooldowns, the leader skill cooldown, the sigen
 * resource through an added SigenManager, item skills, and an AIController that acts through this
 * class. OnAwake creates the SigenManager, so InitController must run after it. InitController
 * loads the slot units from BattleDataController's friend data, builds slotUnitIdList_ and
 * spawnUnitCoolTimeList_ with one entry per slot at the same index, and starts the AI one second
 * later. Update advances the timers each frame unless paused, clamping each at its cooldown, and
 * SpawnUnit, GetSlotCoolTime and GetLeaderSkillCoolTimeRate read those timers. A unit id of 0
 * marks an empty slot.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// 적 진영의 유닛 소환, 쿨타임, 리더스킬, 아이템 스킬을 관리
/// </summary>
public class EnemyController : Singleton<EnemyController>,IController
{
	/// <summary>
	/// Unit id per slot, 0 for an empty slot; the id is also the key into the team manager's unit
	/// info list.
	/// </summary>
	List<int> slotUnitIdList_ = new List<int>();

	/// <summary>
	/// Seconds elapsed since each slot's last spawn, indexed like slotUnitIdList_ and held at or
	/// below the unit's cool time by Update.
	/// </summary>
	private List<float> spawnUnitCoolTimeList_;
	
	//게임 관리
	private UnitManager myTeamManager_;

	/// <summary>
	/// InitController copies this into presentTowerMissilCoolDown, which Update then raises every
	/// unpaused frame with no upper limit.
	/// </summary>
	public float	towerMissilCoolDown;
	[HideInInspector]
	public float	presentTowerMissilCoolDown;

	// 리더스킬
	private int			    leaderSlotindex;
	private LeaderSkillInfo leaderSkillInfo;
	/// <summary>
	/// Seconds accumulated toward the leader skill; InitController starts it at 0, so the skill is
	/// only ready after one full cooldown.
	/// </summary>
	private float         leaderSkillCoolTime;
	/// <summary>
	/// When true, Update returns at once and every timer stops.
	/// </summary>
	private bool			pauseCoolTimer;
	private AIController	aiController_;

	private SigenManager sigenManager_;

	/// <summary>
	/// InitController calls InitSigenManager again once the enemy unit manager is known.
	/// </summary>
	protected override void OnAwake()
	{

		sigenManager_ = gameObject.AddComponent<SigenManager>();
		sigenManager_.InitSigenManager(
			myTeamManager_ ,
			Singleton<BattleDataController>.Instance.GetFriendBattleUserstatusForBattle().sigen_speed,
			Singleton<BattleDataController>.Instance.GetFriendBattleUserstatusForBattle().sigen_min,
			Singleton<BattleDataController>.Instance.GetFriendBattleUserstatusForBattle().sigen_max );

	}

	public SigenManager GetSigenManager()
	{
		return sigenManager_;
	}


	public void InitController()
	{
		myTeamManager_ = Singleton<GameManager>.Instance.GetEnemyUnitManager();
		slotUnitIdList_.Clear();

		sigenManager_.InitSigenManager(
			myTeamManager_ ,
			Singleton<BattleDataController>.Instance.GetFriendBattleUserstatusForBattle().sigen_speed,
			Singleton<BattleDataController>.Instance.GetFriendBattleUserstatusForBattle().sigen_min,
			Singleton<BattleDataController>.Instance.GetFriendBattleUserstatusForBattle().sigen_max );


		// Entries are null for empty slots; the list count sets the number of slots.
		List<PlayerUnitData> playerUnits = Singleton<BattleDataController>.Instance.GetFriendBattleUnitData();
		Debug.Log( "friend count : " + playerUnits.Count );
		spawnUnitCoolTimeList_ = new List<float>();

		// The tower missile timer starts equal to its cooldown.
		presentTowerMissilCoolDown = towerMissilCoolDown;
		leaderSlotindex = Singleton<BattleDataController>.Instance.GetFriendBattleLeaderSlotIndex();
		// The leader skill is only set up when the leader slot holds a unit whose leader_skill_id
		// is a key in LeaderSkillMaster; Update skips the leader timer while leaderSkillInfo is
		// null.
		if( playerUnits[leaderSlotindex] != null && LeaderSkillMaster.LeaderSkillInfoList.ContainsKey( playerUnits[ leaderSlotindex ].GetUnitInfo().leader_skill_id ) )
		{
			leaderSkillInfo = LeaderSkillMaster.LeaderSkillInfoList[ playerUnits[ leaderSlotindex ].GetUnitInfo().leader_skill_id ];
			leaderSkillCoolTime = 0;
		}

		// Every slot first gets a zero timer so the list has one entry per slot before the next
		// loop writes by index.
		for( int i = 0 ; i < playerUnits.Count ; i++ )
		{
			spawnUnitCoolTimeList_.Add( 0.0f );
		}

		for( int i = 0 ; i < playerUnits.Count ; i++ )
		{
			if( playerUnits[i] == null )
				slotUnitIdList_.Add( 0 );
			else
			{
				slotUnitIdList_.Add( playerUnits[i].UnitId );
				// A filled slot's timer starts at its full cool time, so each unit can be spawned
				// at once if enough sigen is available.
				spawnUnitCoolTimeList_[ i ] = (float)playerUnits[ i ].GetUnitInfo().GetCoolTime();
			}
		}

		sigenManager_.Reset();

		if( aiController_ == null )
			aiController_ = gameObject.AddComponent<AIController>();

		aiController_.InitController( this );

		// The AI starts one second after initialisation through Unity's Invoke on InvokeAIStart.
		Invoke( "InvokeAIStart" , 1 );
	}

	void InvokeAIStart()
	{
		aiController_.StartAI();
	}

	void Update()
	{
		if( pauseCoolTimer == true )
			return;

		presentTowerMissilCoolDown += Time.deltaTime;

		for( int i = 0 ; i < spawnUnitCoolTimeList_.Count ; i++ )
		{
			// Empty slots are skipped; a null entry in the friend unit data at index i matches an
			// id of 0 in slotUnitIdList_.
			if( Singleton<BattleDataController>.Instance.GetFriendBattleUnitData()[i] == null )
				continue;
			spawnUnitCoolTimeList_[ i ] += Time.deltaTime;
			// Clamp at the unit's cool time: with a cool time of 5, a timer of 4.98 plus a 0.05
			// frame gives 5.03, which is set back to 5.
			if( spawnUnitCoolTimeList_[ i ] > myTeamManager_.GetUnitInfoList()[ slotUnitIdList_[ i ] ].GetCoolTime())
				spawnUnitCoolTimeList_[ i ] = (float)myTeamManager_.GetUnitInfoList()[ slotUnitIdList_[ i ] ].GetCoolTime();
		}

		if( leaderSkillInfo != null )
		{
			leaderSkillCoolTime += Time.deltaTime;
			if( leaderSkillCoolTime > leaderSkillInfo.coolTime_ )
			{
				leaderSkillCoolTime = (float)leaderSkillInfo.coolTime_;
			}
		}
	}


	


	/// <summary>
	/// Starts or stops the AI; aiController_ exists only after InitController has run.
	/// </summary>
	public void AutoControl( bool bSet )
	{
		if( bSet )
			aiController_.StartAI();
		else
			aiController_.StopAI();
	}

	public int GetLeaderSlot()
	{
		return leaderSlotindex;
	}

	void CallActiveSkill()
	{
		UnitInfoForBattle leader = GetUnitInfoBySlotIndex( leaderSlotindex );
		Singleton<LeaderSkillController>.Instance.ActiveSkill( myTeamManager_ ,  leader );
	}

	/// <summary>
	/// Resets the leader timer first, then looks the skill up by the leader unit's id into a local
	/// that shadows the field. For an animation type other than NONE, a dialog cinematic is created
	/// with CallActiveSkill handed to it. For NONE, the skill applies immediately. The leader skill
	/// sound plays in both cases.
	/// </summary>
	public void ActiveLeaderSkill()
	{
		Debug.Log( "ActiveLeaderSkill" );
		leaderSkillCoolTime = 0.0f;

		UnitInfoForBattle leader = GetUnitInfoBySlotIndex( leaderSlotindex );
		LeaderSkillInfo leaderSkillInfo = LeaderSkillMaster.GetLeaderSkillInfo( leader.leader_skill_id );
		LeaderSkillController.AnimationType animaiton = Singleton<LeaderSkillController>.Instance.SelectAnimationSkill( leaderSkillInfo.type_ );
		if( animaiton != LeaderSkillController.AnimationType.NONE )
			InstantiateDialogCinematic( animaiton , leaderSkillInfo , CinematicController.Side.RIGHT );
		else
		{
			CallActiveSkill();
		}
		Debug.Log("ActiveSkill");
		Singleton<UnitSoundPlayer>.Instance.LeaderSkillPlay( (int)leaderSkillInfo.type_ );
		
	}

	/// <summary>
	/// 대사 시네마틱 추가
	/// </summary>
	public void InstantiateDialogCinematic( LeaderSkillController.AnimationType animationType , LeaderSkillInfo lsInfo , CinematicController.Side side )
	{
		// The dialog prefab is added as a child of the object tagged uiRoot through NGUITools,
		// then given CallActiveSkill along with the side and skill info.
		GameObject parentObj = GameObject.FindGameObjectWithTag( "uiRoot" );
		GameObject gb = Singleton<PrefabManager>.Instance.GetGeneralPrefab( "Cinematic_dialog_common" ).gameObject;

		if( gb != null )
		{
			GameObject obj = NGUITools.AddChild( parentObj , gb );
			obj.GetComponent<CinematicDialogController>().InitReferences(
				animationType ,
				CallActiveSkill ,
				side,
				lsInfo
				);
		}

	}

	/// <summary>
	/// 0~1
	/// </summary>
	/// <param name="slotIndex"></param>
	/// <returns></returns>
	public float GetSlotCoolTime( int slotIndex )
	{
		// Returns how ready a slot is, from 0 to 1; the result is 0 when there are no slots, the
		// index is out of range or the slot is empty.
		if( slotUnitIdList_.Count == 0 )
			return 0.0f;

		if( slotUnitIdList_.Count <= slotIndex || slotUnitIdList_[slotIndex] == 0)
		{
			return 0.0f;
		}

		// A unit with no cool time is always ready, which also avoids dividing by zero.
		if (myTeamManager_.GetUnitInfoList()[ slotUnitIdList_[ slotIndex ] ].GetCoolTime() == 0)
			return 1.0f;

		// Example: a timer of 3 against a cool time of 6 gives 0.5; the clamp in Update keeps the
		// result at most 1.
		return spawnUnitCoolTimeList_[ slotIndex ] / (float)myTeamManager_.GetUnitInfoList()[ slotUnitIdList_[ slotIndex ] ].GetCoolTime();
	}

	public float GetLeaderSkillCoolTimeRate()
	{
		// Zero when the leader slot is empty or no leader skill was found; otherwise the timer
		// divided by the cooldown, at most 1 because of the clamp in Update.
		if( GetUnitInfoBySlotIndex( leaderSlotindex ) == null || leaderSkillInfo == null )
			return 0.0f;

		return leaderSkillCoolTime / (float)leaderSkillInfo.coolTime_ ;
	}

	/// <summary>
	/// 아이템 쓰는 함수
	/// </summary>
	public void UseItemSkill( Define.SkillItemIndex index , bool bDecreaseCount = true , bool showAnimation = true )
	{
		Debug.Log( index );
		// FREEZE and SLOW only instantiate a general prefab. TORNADO is spawned from OtherPool at
		// the other team's tower and given this team's tower position. METEO drops three missiles
		// one second apart. INVINCIBLE makes every unit of the enemy unit manager invincible for 6
		// seconds.
		switch( index )
		{
			case Define.SkillItemIndex.FREEZE:
				GameObject skill_object_ = Singleton<PrefabManager>.Instance.GetGeneralPrefab( "Freeze_Skill" ).gameObject;
				Instantiate( skill_object_ );
				Singleton<SoundManager>.Instance.PlayEffect( SoundManager.EFFECT_INDEX.SKILL_ICE , false );
				break;
			case Define.SkillItemIndex.SLOW:
				skill_object_ = Singleton<PrefabManager>.Instance.GetGeneralPrefab( "SlowDown_Skill" ).gameObject;
				Instantiate( skill_object_ );
				break;
			case Define.SkillItemIndex.TORNADO:
				Singleton<SoundManager>.Instance.PlayEffect( SoundManager.EFFECT_INDEX.SKILL_TORNADO , false );
				Vector3 spawnPos = Singleton<GameManager>.Instance.GetAnotherUnitManager( myTeamManager_ ).GetTowerUnit().GetPosition();
				Transform tornado = PoolManager.Pools[ "OtherPool" ].Spawn( Singleton<PrefabManager>.Instance.GetGeneralPrefab( "tornado" ) , spawnPos , Quaternion.identity );
				tornado.GetComponent<TornadoObject>().InitTornado( myTeamManager_ , spawnPos , myTeamManager_.GetTowerUnit().GetPosition() );
				break;
			case Define.SkillItemIndex.METEO:
				Singleton<SoundManager>.Instance.PlayEffect( SoundManager.EFFECT_INDEX.SKILL_METEO , false );
				Invoke( "MeteoMissile" , 0f );
				Invoke( "MeteoMissile" , 1f );
				Invoke( "MeteoMissile" , 2f );
				break;
			case Define.SkillItemIndex.INVINCIBLE:
				Singleton<GameManager>.Instance.GetEnemyUnitManager().InvincibleAllUnit( 6.0f );
				break;
		}
	}

	/// <summary>
	/// Drops one missile from 20 units above this team's tower, and does nothing once the tower is
	/// gone.
	/// </summary>
	private void MeteoMissile()
	{
		if( myTeamManager_.GetTowerUnit() == null )
			return;

		Vector3 position = myTeamManager_.GetTowerUnit().GetPosition();
		position += Vector3.up * 20.0f;
		Transform missileObject = PoolManager.Pools["OtherPool"].Spawn(Singleton<PrefabManager>.Instance.GetMissilePrefab(3), position, Quaternion.identity);
		SpriteRenderer renderer = missileObject.gameObject.transform.FindChild("animation").GetComponent<SpriteRenderer>();
		renderer.sortingLayerName = "Units2";
		// The missile sorts on Units2, one order above layerRangers_2.
		renderer.sortingOrder = UnitManager.rangersLayerOrder.layerRangers_2 + 1;

		float attackPower = 0;
		int hp = 0;
		int atk = 0;
		// Damage comes from the summed HP and attack of the non-null entries in
		// BattleDataController's team list.
		foreach( var data in Singleton<BattleDataController>.Instance.GetMyTeamList() )
		{
			if( data == null )
				continue;

			hp += data.GetUnitInfo().GetHP();
			atk += data.GetUnitInfo().GetAttackPower();
		}

		// Example: a total HP of 600 and attack of 40 give (100 + 40) * 0.1 = 14, which is
		// truncated to an int when passed on.
		attackPower = ( hp / 6.0f + atk ) * 0.1f;
		missileObject.GetComponent<DirectMissile>().InitMissile( null , -1 , myTeamManager_ , ( int )attackPower ,
			myTeamManager_.GetTowerUnit().transform.localScale.x , 3 , 2 , 1 , true );
	}


	/// <summary>
	/// Spawns the slot's unit if it is ready. The checks run in order: empty slot, cooldown not yet
	/// full, then sigen. Sigen is deducted only after the first two checks pass, and any failure
	/// returns false without changing state. slotIndex must lie within the slot list.
	/// </summary>
	public bool SpawnUnit( int slotIndex )
	{
		if( slotUnitIdList_[ slotIndex ] == 0 )
		{
			Debug.Log( "myTeamUnitData_[slotIndex] == null " + slotIndex );
			return false;
		}
		if( spawnUnitCoolTimeList_[ slotIndex ] < myTeamManager_.GetUnitInfoList()[ slotUnitIdList_[ slotIndex ] ].GetCoolTime() )
			return false;

		if( sigenManager_.GetCurrentSigen() >= myTeamManager_.GetUnitInfoList()[ slotUnitIdList_[ slotIndex ] ].GetSigen() )
		{
			sigenManager_.DecreaseSigen( myTeamManager_.GetUnitInfoList()[ slotUnitIdList_[ slotIndex ] ].GetSigen() );
		}
		else
			return false;

		Transform unit = Singleton<PrefabManager>.Instance.GetUnitPrefab( slotUnitIdList_[ slotIndex ] , null );
		Unit u = myTeamManager_.SpawnUnit( unit , slotUnitIdList_[ slotIndex ] , false );
		u.unitController_.SetDirection( -1 );
		// Each successful spawn is counted in the current battle log under the unit id.
		Singleton<BattleDataController>.Instance.GetCurrentBattleLog().AddSpawnCount( slotUnitIdList_[ slotIndex ] );

		// The slot's cooldown restarts from zero.
		spawnUnitCoolTimeList_[ slotIndex ] = 0.0f;
		return true;
	}

	public bool GetPauseCoolTimer()
	{
		return pauseCoolTimer;
	}

	public void SetPauseCoolTimer( bool value )
	{
		pauseCoolTimer = value;
	}

	public List<int> GetUnitSlotList()
	{
		return slotUnitIdList_;
	}

	public UnitInfoForBattle GetLeaderUnitInfo()
	{
		// Null for an empty leader slot; otherwise the same lookup as GetUnitInfoBySlotIndex.
		if( slotUnitIdList_[ leaderSlotindex ] == 0 )
			return null;
		return myTeamManager_.GetUnitInfoList()[ slotUnitIdList_[ leaderSlotindex ] ];
	}


	public int GetCurrentSigen()
	{
		return sigenManager_.GetCurrentSigen();
	}

	public int GetMaxSigen()
	{
		return sigenManager_.GetMaxSigen();
	}

	public UnitManager GetMyUnitManager()
	{
		// Fetched from GameManager on each call rather than returning the cached myTeamManager_.
		return Singleton<GameManager>.Instance.GetEnemyUnitManager();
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

	public UnitInfoForBattle GetUnitInfoBySlotIndex( int index )
	{
		if( slotUnitIdList_[index] == 0 )
			return null;

		return myTeamManager_.GetUnitInfoList()[slotUnitIdList_[index]];
	}
}
