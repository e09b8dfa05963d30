/*
 * Runs one battle scene from setup to reported result. Start creates the stage background object
 * and calls GameStart, which picks music, loads spawn info from BattleDataController and calls
 * GameSetting to spawn both towers and start the timers or spawning for the battle type. During
 * play, Update adds up playTime_ and, in raid battles, counts down a wall-clock limit. When a
 * tower falls, NotifyTowerDestroy calls GameOver or GameClear; these move the camera and show the
 * result animation, whose callback either reports the result through SendBattleResult or asks the
 * server for a paid continue. The server responses fill GlobalSceneDataManager's result data and
 * load the result or lobby scene.
 */
using System;
using UnityEngine;
using NetworkProcess;
using NetworkCommClass;
using PathologicalGames;
using FiveRocksUnity;

/// <summary>
/// 게임의 전반적인 설정값, 배틀진행 과 관련된 것들을 관리합니다
/// </summary>
public class GameManager : Singleton<GameManager>
{
	/// <summary>
	/// Tower spawn offsets. The player tower sits at (2.5, -2.5), and the enemy tower's x is the
	/// background width minus 2.5. The X gap also shifts the hurry-up markers sideways from each
	/// tower.
	/// </summary>
	const float TOWER_START_POS_X_GAP = 2.5f;
	const float TOWER_START_POS_Y_GAP = -2.5f;
	/// <summary>
	/// The prefab is resolved once in Start. hurryUpGameObject holds the single live marker, and
	/// DeleteHurryUp destroys it before each new one is made.
	/// </summary>
	private GameObject hurryUpPrefab;
	private GameObject hurryUpGameObject;

	
	/// <summary>
	/// Both managers are compared by reference in NotifyTowerDestroy and GetAnotherUnitManager to
	/// tell the two sides apart.
	/// </summary>
	public UnitManager playerUnitManager_;  			// 플레이어의 유닛을 관리하는 UnitManager
	public UnitManager enemyUnitManager_;				// 적의 유닛을 관리하는 UnitManager
	
	/// <summary>
	/// When true, Start skips GameStart and NotifyTowerDestroy ignores tower destruction, so the
	/// battle must be started from outside.
	/// </summary>
	public bool bStageLevelDesingMode;					// StageLevelDesing 씬에서 사용중?
	public ResultAnimation resultAnimation_;			// 배틀결과 애니메이션 관련 클래스
	public PlayingSide playingSide;
	
	public UILabel limitTimeLabel_;
	
	/// <summary>
	/// Set true as the last step of GameSetting and in ContinueGame, and cleared by GameOver and
	/// NotifyTowerDestroy. Pause and OnApplicationPause do nothing while it is false.
	/// </summary>
	private bool bGameStart;							// 게임이 시작되었는지?
	/// <summary>
	/// Becomes true only after GameStart has finished, which includes GameSetting.
	/// </summary>
	private bool bGameLoadingComplete;					// 게임에 필요한 각종 리소스들 로딩 완료?

	/// <summary>
	/// Written just before each SendBattleResult call (WIN, LOSE or RETIRE) and cast to int for
	/// whichever request is built.
	/// </summary>
	private Define.BattleResult battleResult_;	        //배틀결과(승패)
	/// <summary>
	/// Wall-clock start of the raid countdown. Remaining time is always limitTimeRemain_ minus the
	/// whole seconds elapsed since this stamp.
	/// </summary>
	private DateTime raidTimeStamp;						// 레이드 시작 시간

	public GameObject pauseDlg_;
	
	/// <summary>
	/// Raid limit in seconds. GameSetting overwrites it for raid battles, and ResonseCheckRaidTime
	/// may replace it with the server's value.
	/// </summary>
	private int    limitTimeRemain_ = 60;		// 제한시간
	/// <summary>
	/// Summed from Time.deltaTime in Update and reset in Start. Each end request sends it truncated
	/// to int, and the infinity score also uses it.
	/// </summary>
	private float playTime_;					// 배틀 총 플레이타임 기록
	/// <summary>
	/// Reset to 0 in GameStart and incremented once per continue the server accepts.
	/// </summary>
	private int continueCount;
	
	public BackgroundManager backgroundManager;
	public UISlider raidBossHpBar;
	
	/// <summary>
	/// Lets the time-over dialog be added at most once, whether PauseDlgCallback or
	/// ResonseCheckRaidTime triggers it.
	/// </summary>
	private bool   bShowRaidTimOverDialog;
	/// <summary>
	/// Set when the raid countdown first reaches zero, so RaidIntervalTimeUpdate calls GameOver
	/// only once.
	/// </summary>
	private bool   bRaidGameOver;
	
	
	void Start()
	{
		// The background object comes from a static field of BattleLoadingMain. It is created only
		// outside the StageLevelDesign scene.
		if( Application.loadedLevelName != "StageLevelDesign")
		{	
			Instantiate ( BattleLoadingMain.stageBgMngOb_ );
		}
		else
		{
			
		}
		// The hurry-up timers instantiate this prefab later, so it must be resolved before the
		// first timer fires.
		hurryUpPrefab = Singleton<PrefabManager>.Instance.GetGeneralPrefab("hurryUp").gameObject;
				
		// In design mode nothing starts here; GameStart has to be called by other code.
		if( !bStageLevelDesingMode ) GameStart();
		
		// Reset after GameStart, so time spent in setup is not counted as play time.
		playTime_ = 0;
	}
	
	void Update()
	{
		playTime_ += Time.deltaTime;
		
		// The raid countdown is checked every frame, separately from playTime_.
		if(Singleton<BattleDataController>.Instance.GetBattleType() == Define.BattleType.RAID)
			RaidIntervalTimeUpdate();
	}

	public int GetContinueCount()
	{
		return continueCount;
	}
	
	//게임이 시작됨
	public void GameStart()
	{
		// The limit label starts hidden; GameSetting shows it again only for raid battles.
		limitTimeLabel_.gameObject.SetActive(false);
		
		// Clears iTween's list of tracked tweens before the new battle begins.
		iTween.tweens.Clear();
		// 배틀종류에 따른 배경음악 선택후 출력
		Singleton<GlobalSceneDataManager>.Instance.playingSide = playingSide;
		int stageNo = Singleton<GlobalSceneDataManager>.Instance.selectStage;
		CLog.Log( string.Format( "GameManager GameStart, EnemiesSpawnInfo{0}", stageNo), CLog.LEVEL.NORMAL);

		continueCount = 0;
		
		// EVENT battles get EVENTBATTLE music. STAGE and every other type play BATTLE.
		switch( Singleton<BattleDataController>.Instance.GetBattleType() )
		{
			case Define.BattleType.STAGE:
				Singleton<SoundManager>.Instance.PlayAssetbundleBGM( SoundManager.BGM_INDEX.BATTLE ); //추가. 배경음 테스트
				break;
			case Define.BattleType.EVENT:
				Singleton<SoundManager>.Instance.PlayAssetbundleBGM( SoundManager.BGM_INDEX.EVENTBATTLE ); //추가. 배경음 테스트
				break;
			default:
				Singleton<SoundManager>.Instance.PlayAssetbundleBGM( SoundManager.BGM_INDEX.BATTLE ); //추가. 배경음 테스트	
				break;
		}
		
		// Battle data is updated first, so the spawn info read below matches this start.
		Singleton<BattleDataController>.Instance.UpdateDataForGameStart();
		
		// Spawn info is handed to EnemiesSpawnManager only when battle setting data exists.
		if( Singleton<BattleDataController>.Instance.GetBattleSettingData() != null )
		{
			Singleton<EnemiesSpawnManager>.Instance.enemiesSpawnInfo = Singleton<BattleDataController>.Instance.GetEnemiesSpawnInfo();	
			
			CLog.Log( "BattleDataController enemiesSpawnInfo ok", CLog.LEVEL.NORMAL);				
		}			

		// GameSetting spawns the towers and sets bGameStart; only after it returns is loading
		// marked complete.
		GameSetting();
		
		bGameLoadingComplete = true;
	}
	
	//게임오버
	public void GameOver()
	{
		// statePreviousStage is read later by OnFocusCameraComplete, so it must be set to lost
		// before the camera move below starts.
		bGameStart = false;
		Singleton<GlobalSceneDataManager>.Instance.statePreviousStage = StatePreviousStage.lost;
		
		CLog.Log("GameOver", CLog.LEVEL.NORMAL);
		
		Singleton<BattleDataController>.Instance.BattleLogEnd();
		
		// The camera object is looked up by the name "CameraController". OnFocusCameraComplete
		// runs when the focus on the left (player) tower ends.
		GameObject.Find("CameraController").GetComponent<CameraController>().FocusTowerLeft(OnFocusCameraComplete);


		// Stops the sigen manager and enemy spawning. ContinueGame resumes both if the player pays
		// to continue.
		Singleton<PlayerController>.Instance.GetSigenManager().Stop();
		Singleton<EnemiesSpawnManager>.Instance.stopSpawningUnits = true;		
	}
	
	//패배 또는 승리에 따라 결과창 연출을 카메라 이동후 출력
	private void OnFocusCameraComplete()
	{
		// Only lost, complete and completeLastStage show a panel. Any other state shows nothing,
		// but looping effects are still stopped below.
		switch( Singleton<GlobalSceneDataManager>.Instance.statePreviousStage)
		{
		case StatePreviousStage.lost:
			// 스테이지 패배
			if( Singleton<GlobalSceneDataManager>.Instance.currentBattleType == Define.BattleType.STAGE )
			{
				// Only stage losses freeze the game, under the "battle lose" key.
				// ResultAnimationCallback and ResponseContinue restore that key.
				TimeScaleController.AddTimeScale("battle lose", 0 );
			}
			// A false argument shows the losing panel, which can raise CONTINUE_GAME or
			// GIVEUP_GAME.
			resultAnimation_.ShowPanel(false, ResultAnimationCallback);
			Singleton<SoundManager>.Instance.PlayEffect( SoundManager.EFFECT_INDEX.LOSE , false );
			break;
		case StatePreviousStage.completeLastStage:
		case StatePreviousStage.complete:
			resultAnimation_.ShowPanel(true, ResultAnimationCallback);
			Singleton<SoundManager>.Instance.PlayEffect( SoundManager.EFFECT_INDEX.VICTORY, false );
			break;
		}
		Singleton<SoundManager>.Instance.StopEffectLoopAll();	
	}
	
	//게임승리
	public void GameClear()
	{
		// Clearing the user's current stage counts as completeLastStage; any other stage counts as
		// complete. For example, CurrentStage 12 and selectStage 12 give completeLastStage, while
		// selectStage 5 gives complete.
		if( Singleton<UserInfoManager>.Instance.CurrentStage == Singleton<GlobalSceneDataManager>.Instance.selectStage )
			Singleton<GlobalSceneDataManager>.Instance.statePreviousStage = StatePreviousStage.completeLastStage;
		else
			Singleton<GlobalSceneDataManager>.Instance.statePreviousStage = StatePreviousStage.complete;
		
		CLog.Log("GameClear", CLog.LEVEL.NORMAL);
		
		Singleton<BattleDataController>.Instance.BattleLogEnd();
		
		// Focuses the right (enemy) tower, then shows the win panel through OnFocusCameraComplete.
		GameObject.Find("CameraController").GetComponent<CameraController>().FocusTowerRight(OnFocusCameraComplete);
		
		Singleton<PlayerController>.Instance.GetSigenManager().Stop();
	}
	
	//강제 exit
	public void Exit( bool bServerSend = true )
	{
		Singleton<GlobalSceneDataManager>.Instance.statePreviousStage = StatePreviousStage.lost;
		Singleton<BattleDataController>.Instance.BattleLogEnd();
		battleResult_ = Define.BattleResult.RETIRE;  
		Singleton<SoundManager>.Instance.StopEffectLoopAll();	
		if( bServerSend )
			SendBattleResult();
		else
			Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.LOBBY_SCENE );
			
	}
	
	//게임계속하기
	private void ContinueGame()
	{
		// Called only from ResponseContinue once the server has accepted the continue.
		bGameStart = true;
		Singleton<PlayerController>.Instance.UseItemSkill(Define.SkillItemIndex.INVINCIBLE, false);
		Singleton<PlayerController>.Instance.UseItemSkill(Define.SkillItemIndex.TORNADO, false, true);
		// The player tower is refilled to its maximum HP.
		playerUnitManager_.GetTowerUnit().SetHp(playerUnitManager_.GetTowerUnit().GetMaxHp());
		// CancelInvoke with no arguments drops every pending Invoke on this component, so the
		// hurry-up timers below restart from the moment of the continue.
		CancelInvoke();
		Invoke("InvokeFirstTimerHurryUp", 60f);
		Invoke("InvokeSecondTimerHurryUp", 120f);
		Invoke("InvokeThirdTimerHurryUp", 120f);
		
		// Clears the 0.5 HP penalty that InvokeThirdTimerHurryUp may have set on both sides.
		playerUnitManager_.SetPenaltyHpReduce(0);
		enemyUnitManager_.SetPenaltyHpReduce(0);
		
		Singleton<SoundManager>.Instance.PlayEffect( SoundManager.EFFECT_INDEX.REGAME, false );
		
		Singleton<PlayerController>.Instance.GetSigenManager().Resume();
		Singleton<EnemiesSpawnManager>.Instance.stopSpawningUnits = false;
		++continueCount;
	}

	//게임이 시작되었는지? 여부를 체크
	public bool IsGamePlaying()
	{
		return bGameStart;
	}
	
	//배틀결과 애니메이션에 대한 GameManager의 콜백
	public void ResultAnimationCallback(ResultAnimation.Event result)
	{
		// Three events are handled and any others are ignored. END_ANIMATION and GIVEUP_GAME both
		// restore the "battle lose" time scale before reporting.
		if(result == ResultAnimation.Event.END_ANIMATION )
		{
			// 로컬세팅에 따라 게임루프 일시중지 해제
			TimeScaleController.RestoreTimeScale("battle lose");
			
			// END_ANIMATION is the end of the win animation and reports WIN; GIVEUP_GAME reports
			// LOSE.
			battleResult_ = Define.BattleResult.WIN;  
			SendBattleResult();
			
		}
		else if(result == ResultAnimation.Event.GIVEUP_GAME)
		{
			// 로컬세팅에 따라 게임루프 일시중지 해제
			TimeScaleController.RestoreTimeScale("battle lose");
			
			battleResult_ = Define.BattleResult.LOSE;  
			SendBattleResult();   
		} 
		else if(result == ResultAnimation.Event.CONTINUE_GAME)
		{
			// 시드가 충분하지 않다면 샵 화면을 띄운다
			if (Singleton<UserInfoManager>.Instance.TotalSeal < ScCommValuse.stageContinueSeal_)
			{
				Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "ダイヤが足りないです。\nダイヤを購入しますか？", CallbackSealPanel, Dialog.Option.NONE);
			}
			else
			{
				SendContinue();
			}
		}
	}
	
	private void CallbackSealPanel(string buttonId)
	{
		// Only "Yes" acts. It reuses an open ShopDlg or adds one with a black mask, then opens its
		// SEAL tab.
		if (buttonId == "Yes")
		{
			var shopDlg = Singleton<DialogManager>.Instance.GetDialog<ShopDlg>("ShopDlg");
			if (shopDlg == null)
			{
				shopDlg = Singleton<DialogManager>.Instance.AddDialog<ShopDlg>("ShopDlg", null, null, Dialog.Option.BLACK_MASK);
			}
			
			shopDlg.OpenTab(ShopDlg.Tab.SEAL);
		}
	}

	private void SendContinue()
	{
		// The result panel is hidden before the request goes out. ResponseContinue acts only on
		// result 0.
		resultAnimation_.gameObject.SetActive(false);
		
		APIStageContinueReq req = new APIStageContinueReq();
		// The battle token from the setting data identifies this battle to the server.
		req.battle_token = Singleton<BattleDataController>.Instance.GetBattleSettingData().GetBattleToken();
		NetworkProcesser.SendProcess("stage_continue/", req, ResponseContinue );	
	}
	
	void ResponseContinue(WWW respons)
	{
		APIStageContinueRes res = NetworkProcesser.RecvProcess<APIStageContinueRes> (respons);
		if( res.result == 0)
		{
			// The currency balances are overwritten with the values from the first field entry of
			// the response.
			Singleton<UserInfoManager>.Instance.Seal = res.field[0].android_seal;
			Singleton<UserInfoManager>.Instance.FreeSeal = res.field[0].android_seal_free;
			Singleton<UserInfoManager>.Instance.Coin = res.field[0].coin;
			Singleton<UserInfoManager>.Instance.FreeCoin= res.field[0].coin_free;
			
			// ContinueGame runs first, and then the "battle lose" freeze from the stage-loss path
			// is lifted.
			ContinueGame();
			TimeScaleController.RestoreTimeScale("battle lose");
		}			
	}
	
	
	// 성이 파괴되었을때 GameManager에 알림 
	public void NotifyTowerDestroy(UnitManager loseTeam)
	{
		// Tower destruction is ignored in level-design mode.
		if( bStageLevelDesingMode ) return;

		CLog.Log("NotifyTowerDestroy", CLog.LEVEL.NORMAL);
		
		// A reference comparison: any manager other than playerUnitManager_ counts as the enemy
		// losing, so GameClear runs.
		if( loseTeam == playerUnitManager_ )
		{
			GameOver();
		}else
		{
			GameClear();
		}
		
		
		// Cleared after either branch; GameClear itself does not clear bGameStart.
		bGameStart = false;
	}
	
	// 게임의 상태를 처음값으로 되돌림
	public void Reset()
	{
		// Resets both sides, returns active missiles to their pool and cancels every pending
		// Invoke timer.
		playerUnitManager_.Reset();
		enemyUnitManager_.Reset();
		ResetMissiles();
		CancelInvoke();
	}
	
	// 원거리 공격용 미사일을 되돌림
	void ResetMissiles()
	{
		// Finds the "OtherPool" object by name and despawns each of its active children through
		// PoolManager's "OtherPool" pool.
		var missiles = GameObject.Find("OtherPool");
		for(int i=0;i<missiles.transform.childCount;i++)
		{
			if(missiles.transform.GetChild(i).gameObject.activeSelf)
			{
				PoolManager.Pools["OtherPool"].Despawn(missiles.transform.GetChild(i));
			}
		}
	}
	
	EnemiesSpawnInfo CreateFriendBattleEnemiesSpawnInfo()
	{
		// Spawn info for friend battles. Everything is fixed except the tower HP, which comes from
		// the friend's battle status.
		EnemiesSpawnInfo info = new EnemiesSpawnInfo();
		info.stageSize_ = 4;
		info.stageIndex_ = 1;
		info.enemyTowerUnitID_ = 110001;
		info.enemyTowerMaxHP_ = Singleton<BattleDataController>.Instance.GetFriendBattleUserstatusForBattle().tower_hp;
		return info;		
	}
	
	private void GameSetting()
	{
		// Neither the result panel nor the raid HP bar is visible at battle start; the raid branch
		// below shows the bar.
		resultAnimation_.gameObject.SetActive(false); //전투 시작시에는 배틀결과 연출이 비활성
		raidBossHpBar.gameObject.SetActive(false);
		
		Unit playerTower = playerUnitManager_.SpawnTowerUnit(Singleton<PrefabManager>.Instance.GetUnitPrefab(GetIdTowerPrefab(Type_tower.PLAYER_TOWER)),
		                                                     new Vector3(TOWER_START_POS_X_GAP, TOWER_START_POS_Y_GAP, 0), 1);
		playerUnitManager_.SetTowerUnit(playerTower);
		// The player tower's HP is set from the user's battle status.
		playerTower.SetHp(Singleton<BattleDataController>.Instance.GetUserBattleStatus().tower_hp); //유저의 tower체력 설정
		// Outside review mode, the player tower is made invincible while TutorialStep is below 69.
		// OnApplicationPause checks the same condition.
		if (!Singleton<GlobalSceneDataManager>.Instance.forReviewMode && Singleton<UserInfoManager>.Instance.TutorialStep < 69)
		{
			playerTower.ForceInvincibleUnitForTutorial();	
		}
		// The scene is searched with FindObjectOfType; this local hides the serialized field of
		// the same name.
		BackgroundManager backgroundManager = FindObjectOfType(typeof(BackgroundManager)) as BackgroundManager;
		Vector3 posEnemyTowerSpawnPos = new Vector3(TOWER_START_POS_X_GAP, TOWER_START_POS_Y_GAP, 0);

		var enemiesSpawnInfo = Singleton<BattleDataController>.Instance.GetEnemiesSpawnInfo();
		// Friend battles replace the spawn info with CreateFriendBattleEnemiesSpawnInfo.
		if (Singleton<BattleDataController>.Instance.GetBattleType() == Define.BattleType.FRIEND_BATTLE)
		{
			enemiesSpawnInfo = CreateFriendBattleEnemiesSpawnInfo();
		}
		
		// Without a background manager, the enemy tower keeps x = 2.5, the player tower's x. With
		// a background 40 wide, it spawns at x = 37.5.
		if (backgroundManager != null)
		{
			backgroundManager.CreateBackground(enemiesSpawnInfo.stageSize_);
			posEnemyTowerSpawnPos.x = backgroundManager.GetBackgroundWidthSize() - TOWER_START_POS_X_GAP;
		}
		
		Unit enemyTower = enemyUnitManager_.SpawnTowerUnit(
			Singleton<PrefabManager>.Instance.GetUnitPrefab(GetIdTowerPrefab(Type_tower.ENEMY_TOWER)), posEnemyTowerSpawnPos, 0.6f);
		enemyUnitManager_.SetTowerUnit(enemyTower);
		// The enemy faces left. A positive scale x is mirrored (1 becomes -1); a negative one is
		// left alone so it is not flipped back.
		enemyTower.direction = -1;
		enemyTower.SetHp(enemiesSpawnInfo.enemyTowerMaxHP_); //적 tower의 체력을 설정
	    
		if (enemyTower.transform.localScale.x > 0)
		enemyTower.transform.localScale = new Vector3(enemyTower.transform.localScale.x * enemyTower.direction, enemyTower.transform.localScale.y, enemyTower.transform.localScale.z);
		
		// Controllers and unit sounds are set up before both unit managers start.
		Singleton<PlayerController>.Instance.InitController();
		Singleton<UnitSoundPlayer>.Instance.ClearClip();
		Singleton<UnitSoundPlayer>.Instance.SetResource(BattleLoadingMain.unitSound_);
		
		playerUnitManager_.StartManager();
		enemyUnitManager_.StartManager();
		
		// STAGE schedules three hurry-up timers and spawns enemies. INFINITY and RAID hide the
		// enemy tower and spawn enemies, and RAID also starts the countdown and boss HP bar.
		// FRIEND_BATTLE uses EnemyController, and any other type only spawns enemies.
		switch(Singleton<BattleDataController>.Instance.GetBattleType())
		{
		case Define.BattleType.STAGE:
			Invoke("InvokeFirstTimerHurryUp", 60f);
			Invoke("InvokeSecondTimerHurryUp", 120f);
			Invoke("InvokeThirdTimerHurryUp", 180f);
			Singleton<EnemiesSpawnManager>.Instance.InitSpawnEnemies();	
			break;
			case Define.BattleType.INFINITY_BATTLE:
			((TowerUnit)enemyTower).HideUnit();
			Singleton<EnemiesSpawnManager>.Instance.InitSpawnEnemies();	
			break;
			case Define.BattleType.RAID:
			
			limitTimeLabel_.gameObject.SetActive(true);
			limitTimeRemain_ = Singleton<BattleDataController>.Instance.GetRaidLimitTime();
			raidTimeStamp = DateTime.Now;
			// Minutes and seconds with two digits each: a limit of 125 shows "02:05".
			limitTimeLabel_.text = string.Format( "{0:D2}:{1:D2}", limitTimeRemain_/60, limitTimeRemain_%60);
			
			raidBossHpBar.gameObject.SetActive(true);
			// Float ratio of current to maximum boss HP: 30000 of 120000 gives 0.25.
			raidBossHpBar.value = (float)Singleton<BattleDataController>.Instance.GetRaidBossCurrentHp() / (float)Singleton<BattleDataController>.Instance.GetRaidBossMaxHp();
			Transform raidCurrentHpObject = raidBossHpBar.transform.FindChild("current");
			if (raidCurrentHpObject != null)
			{
				// "N0" adds culture-dependent thousands separators and no decimals.
				raidCurrentHpObject.GetComponent<UILabel>().text = string.Format("{0:N0}", Singleton<BattleDataController>.Instance.GetRaidBossCurrentHp() );
			}
			Transform raidMaxHpObject = raidBossHpBar.transform.FindChild("max");
			if (raidMaxHpObject != null)
			{
				raidMaxHpObject.GetComponent<UILabel>().text = string.Format("/{0:N0}", Singleton<BattleDataController>.Instance.GetRaidBossMaxHp());
			}

			((TowerUnit)enemyTower).HideUnit();
			Singleton<EnemiesSpawnManager>.Instance.InitSpawnEnemies();	
			break;
			case Define.BattleType.FRIEND_BATTLE:
			Singleton<EnemyController>.Instance.InitController();
			break;
		default:
			Singleton<EnemiesSpawnManager>.Instance.InitSpawnEnemies();
			break;
			
		}
		
		Debug.Log (Singleton<BattleDataController>.Instance.GetBattleType());
		
		// Set last, so IsGamePlaying is true only after every branch above has finished.
		bGameStart = true;
	}
	
	void RaidIntervalTimeUpdate()
	{
		if(bRaidGameOver == true) return;
		
		// Uses wall-clock time, so the raid countdown keeps running through pauses and time-scale
		// changes. A limit of 300 with 65 seconds elapsed leaves 235, shown as "03:55".
		TimeSpan elapsedTime = DateTime.Now - raidTimeStamp;
		int remainTime = limitTimeRemain_ - (int)elapsedTime.TotalSeconds;
		limitTimeLabel_.text = string.Format( "{0:D2}:{1:D2}", remainTime/60, remainTime%60);
		
		// At zero or below, bRaidGameOver stops further updates and GameOver runs once.
		if(remainTime <= 0)
		{
			CancelInvoke("InvokeIntervalTimeUpdate");
			bRaidGameOver = true;
			GameOver();
		}
	}

	void InvokeFirstTimerHurryUp()
	{
		GameObject cameraUI = GameObject.FindGameObjectWithTag("cameraUI");
		// Any earlier marker and the red alert are removed before a new marker is created.
		DeleteHurryUp();
		hurryUpGameObject = Instantiate(hurryUpPrefab) as GameObject;
		// A vertical offset: the player tower sprite's height plus one unit. The same offset is
		// used above both towers.
		Vector3 towerBounds = (Vector3.up * playerUnitManager_.GetTowerUnit().GetSpriteRenderer().bounds.size.y +
		                       Vector3.up);
		// The player-side marker goes left of the player tower and the enemy-side marker right of
		// the enemy tower, each by the X gap. The last argument of InitHurryUp is the stage
		// number, 1 here.
		Vector3 spawnPosGameWorldPlayerSide = playerUnitManager_.GetTowerUnit().transform.position + towerBounds + Vector3.left * TOWER_START_POS_X_GAP; 
		Vector3 spawnPosGameWorldEnemySide = enemyUnitManager_.GetTowerUnit().transform.position + towerBounds + Vector3.right * TOWER_START_POS_X_GAP; 
		hurryUpGameObject.GetComponent<hurryUpController>().InitHurryUp(spawnPosGameWorldPlayerSide, spawnPosGameWorldEnemySide, 1);
	}
	
	void InvokeSecondTimerHurryUp()
	{
		GameObject cameraUI = GameObject.FindGameObjectWithTag("cameraUI");
		DeleteHurryUp();
		hurryUpGameObject = Instantiate(hurryUpPrefab) as GameObject;
		// Same placement as the first timer; stage 2.
		Vector3 towerBounds = (Vector3.up * playerUnitManager_.GetTowerUnit().GetSpriteRenderer().bounds.size.y +
		                       Vector3.up);
		Vector3 spawnPosGameWorldPlayerSide = playerUnitManager_.GetTowerUnit().transform.position + towerBounds + Vector3.left * TOWER_START_POS_X_GAP; 
		Vector3 spawnPosGameWorldEnemySide = enemyUnitManager_.GetTowerUnit().transform.position + towerBounds + Vector3.right * TOWER_START_POS_X_GAP; 
		hurryUpGameObject.GetComponent<hurryUpController>().InitHurryUp(spawnPosGameWorldPlayerSide, spawnPosGameWorldEnemySide, 2);
	}
	
	void InvokeThirdTimerHurryUp()
	{
		GameObject cameraUI = GameObject.FindGameObjectWithTag("cameraUI");
		// The last stage switches to BATTLE_2X music, uses stage 3, applies a 0.5 HP penalty and
		// raises attack power by 1 on both sides.
		Singleton<SoundManager>.Instance.PlayAssetbundleBGM( SoundManager.BGM_INDEX.BATTLE_2X );
		DeleteHurryUp();
		hurryUpGameObject = Instantiate(hurryUpPrefab) as GameObject;
		Vector3 towerBounds = (Vector3.up * playerUnitManager_.GetTowerUnit().GetSpriteRenderer().bounds.size.y +
		                       Vector3.up);
		Vector3 spawnPosGameWorldPlayerSide = playerUnitManager_.GetTowerUnit().transform.position + towerBounds + Vector3.left * TOWER_START_POS_X_GAP; 
		Vector3 spawnPosGameWorldEnemySide = enemyUnitManager_.GetTowerUnit().transform.position + towerBounds + Vector3.right * TOWER_START_POS_X_GAP; 
		hurryUpGameObject.GetComponent<hurryUpController>().InitHurryUp(spawnPosGameWorldPlayerSide, spawnPosGameWorldEnemySide, 3);
		enemyUnitManager_.SetPenaltyHpReduce( 0.5f );
		playerUnitManager_.SetPenaltyHpReduce( 0.5f );
		enemyUnitManager_.IncreaseAttackPower(1);
		playerUnitManager_.IncreaseAttackPower(1);
	}

	//배틀을 위한 준비(초기화 설정)가 완료되었음?
	public bool IsGameLoadingCompelte()
	{
		return bGameLoadingComplete;
	}
	
	// 인수 myTeamManager의 상대편의 MyLifeBar를 반환
	public UnitManager GetAnotherUnitManager( UnitManager myTeamManager )
	{
		// Any argument other than the player manager, including null, returns the player manager.
		if( playerUnitManager_ == myTeamManager )
		   	return enemyUnitManager_;
		else
			return playerUnitManager_;
	}
	
	//플레이어(우리편) unit을 관리하는, UnitManager가 Attach된 게임오브젝트인 playerUnitManager_를 반환
	public UnitManager GetPlayerUnitManager()  
	{
		return playerUnitManager_;
	}
	
	//적의 unit을 관리하는, UnitManager가 Attach된 게임오브젝트인 enemyUnitManager_를 반환
	public UnitManager GetEnemyUnitManager()  
	{
		return enemyUnitManager_;
	}
	
	// 전투 결과를 서버로 전송
	public void SendBattleResult()
	{
		// Each battle type posts to its own endpoint. STAGE, RAID, INFINITY and EVENT include
		// playtime; FRIEND_BATTLE does not. Other types send nothing but still log items and reset
		// below.
		switch( Singleton<BattleDataController>.Instance.GetBattleType() )
		{
		case Define.BattleType.STAGE:
		
			APIStageBattleEndReq battleResultReq = new APIStageBattleEndReq();
			battleResultReq.battle_result = (int)battleResult_;
			battleResultReq.battle_token = Singleton<BattleDataController>.Instance.GetBattleSettingData().GetBattleToken();
			battleResultReq.use_item_list = Singleton<BattleDataController>.Instance.GetCurrentBattleLog().GetUsedItemList();
			battleResultReq.playtime = (int)playTime_;
			NetworkProcesser.SendProcess("stage_battle_end/", battleResultReq, ResponseStageBattleEnd );	
			break;
			
		case Define.BattleType.RAID:
			
			APIRaidBattleEndReq battleRaidResultReq = new APIRaidBattleEndReq();
			battleRaidResultReq.battle_result = (int)battleResult_;
			// The raid score is the damage dealt: boss HP at battle start minus current boss HP.
			// For example, 50000 - 32000 = 18000. If the boss is at 0 or below, the score is the
			// full starting HP.
			if(Singleton<EnemiesSpawnManager>.Instance.GetBossCurrentHp() > 0)
			{
				battleRaidResultReq.score = Singleton<BattleDataController>.Instance.GetRaidBossCurrentHp() - Singleton<EnemiesSpawnManager>.Instance.GetBossCurrentHp();
			}
			else
			{
				battleRaidResultReq.score = Singleton<BattleDataController>.Instance.GetRaidBossCurrentHp();
			}
			
			Debug.Log(battleRaidResultReq.score);
			
			battleRaidResultReq.battle_token = Singleton<BattleDataController>.Instance.GetBattleSettingData().GetBattleToken();
			battleRaidResultReq.use_item_list = Singleton<BattleDataController>.Instance.GetCurrentBattleLog().GetUsedItemList();
			battleRaidResultReq.playtime = (int)playTime_;
			NetworkProcesser.SendProcess("raid_battle_end/", battleRaidResultReq, ResponseRaidBattleEnd );	
			break;
			
			case Define.BattleType.INFINITY_BATTLE:
			
			APIInfinityBattleEndReq battleinfinityResultReq = new APIInfinityBattleEndReq();
			battleinfinityResultReq.battle_result = (int)battleResult_;
			Debug.Log(Singleton<BattleDataController>.Instance.GetCurrentBattleLog().GetPreviousSpawnsCompleteCount());
			// playTime_ × 10 truncated, plus 10000 per completed spawn set. For example, 95.7 s
			// and 3 sets give 957 + 30000 = 30957.
			battleinfinityResultReq.score = (int)(playTime_*10) + Singleton<BattleDataController>.Instance.GetCurrentBattleLog().GetPreviousSpawnsCompleteCount()*10000;
			battleinfinityResultReq.battle_token = Singleton<BattleDataController>.Instance.GetBattleSettingData().GetBattleToken();
			battleinfinityResultReq.use_item_list = Singleton<BattleDataController>.Instance.GetCurrentBattleLog().GetUsedItemList();
			battleinfinityResultReq.playtime = (int)playTime_;
			NetworkProcesser.SendProcess("infinity_battle_end/", battleinfinityResultReq, ResponseInfinityBattleEnd );	
			break;
			
			case Define.BattleType.FRIEND_BATTLE:
			
			APIPvpBattleEndReq battlePvpResultReq = new APIPvpBattleEndReq();
			battlePvpResultReq.battle_result = (int)battleResult_;
			battlePvpResultReq.battle_token = Singleton<BattleDataController>.Instance.GetBattleSettingData().GetBattleToken();
			battlePvpResultReq.use_item_list = Singleton<BattleDataController>.Instance.GetCurrentBattleLog().GetUsedItemList();
			NetworkProcesser.SendProcess("pvp_battle_end/", battlePvpResultReq, ResponsePvpBattleEnd );	
			break;

			case Define.BattleType.EVENT:
			
			APIEventBattleEndReq eventBattleResultReq = new APIEventBattleEndReq();
			eventBattleResultReq.battle_result = (int)battleResult_;
			eventBattleResultReq.battle_token = Singleton<BattleDataController>.Instance.GetBattleSettingData().GetBattleToken();
			eventBattleResultReq.use_item_list = Singleton<BattleDataController>.Instance.GetCurrentBattleLog().GetUsedItemList();
			eventBattleResultReq.playtime = (int)playTime_;
			NetworkProcesser.SendProcess("event_battle_end/", eventBattleResultReq, ResponseEventStageBattleEnd );	
			break;
			
		}				
		
		// Each used item id is passed to ItemUseLog after the request has been sent.
		if( Singleton<BattleDataController>.Instance.GetCurrentBattleLog().GetUsedItemList() != null)
		{
			for(int i=0; i<Singleton<BattleDataController>.Instance.GetCurrentBattleLog().GetUsedItemList().Count ; i++ )
			{
				ItemUseLog(Singleton<BattleDataController>.Instance.GetCurrentBattleLog().GetUsedItemList()[i]);
			}
		}
		// The battle log ends and spawning is reset right after sending, before the response
		// arrives.
		Singleton<BattleDataController>.Instance.BattleLogEnd();
		Singleton<EnemiesSpawnManager>.Instance.Reset();
	}

	private void ResponseEventStageBattleEnd(WWW respons)
	{
		APIEventBattleEndRes res = NetworkProcesser.RecvProcess<APIEventBattleEndRes> (respons);
		
		// Only result 0 is handled. A battle_result of 2 calls SendHeartCheck and returns to the
		// lobby; any other value fills a new BattleResult and loads the result scene.
		if (res.result == 0)
		{
			if( res.field[0].battle_result[0] == 2 )
			{
				Singleton<UserInfoManager>.Instance.SendHeartCheck();	
				Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.LOBBY_SCENE );
			}
			
			else
			{
				Singleton<GlobalSceneDataManager>.Instance.battleResultData = new BattleResult();
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.player = res.field[0].player[0]; 
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.levelup_reward  = res.field[0].levelup_reward[0];
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.battle_result = res.field[0].battle_result[0]; 
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.unit = res.field[0].unit;
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.reward = res.field[0].reward;
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.promotion_code = res.field[0].promotion_code[0];
				
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.extra_bonus = res.field[0].extra_bonus;
				
				Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.BATTLE_RESULT_SCENE );
			}
		}
		
	}
	
		private void ResponsePvpBattleEnd(WWW respons)
	{
		NetworkProcesser.RecvProcess<APIPvpBattleEndRes> (respons);	// ends the request under its own key
		// The fields below are read from this second parse of the same response, using the
		// infinity result type.
		APIInfinityBattleEndRes res = CommResponse.GetResponse<APIInfinityBattleEndRes> (respons);
		
		if (res.result == 0)
		{
			if( res.field[0].battle_result[0] == 2 )
			{
				Singleton<UserInfoManager>.Instance.SendHeartCheck();	
				Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.LOBBY_SCENE );
			}
			
			else
			{
				// PvP results carry only player, battle_result and reward.
				Singleton<GlobalSceneDataManager>.Instance.battleResultData = new BattleResult();
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.player = res.field[0].player[0]; 
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.battle_result = res.field[0].battle_result[0]; 
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.reward = res.field[0].reward; 
				
				Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.BATTLE_RESULT_SCENE );
			}
		}
		
	}
		
	private void ResponseRaidBattleEnd(WWW respons)
	{
		APIRaidBattleEndRes res = NetworkProcesser.RecvProcess<APIRaidBattleEndRes> (respons);
		
		if (res.result == 0)
		{
			if( res.field[0].battle_result[0] == 2 )
			{
				Singleton<UserInfoManager>.Instance.SendHeartCheck();	
				Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.LOBBY_SCENE );
			}
			
			else
			{
				Singleton<GlobalSceneDataManager>.Instance.battleResultData = new BattleResult();
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.player = res.field[0].player[0];
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.levelup_reward  = res.field[0].levelup_reward[0];
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.battle_result = res.field[0].battle_result[0];
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.unit = res.field[0].unit;
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.reward = res.field[0].reward;
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.extra_bonus = res.field[0].extra_bonus;
				// Raid results also keep the whole first field entry for the result scene.
				Singleton<GlobalSceneDataManager>.Instance.raidBattleResultData = res.field[0];
				Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.BATTLE_RESULT_SCENE );
			}
		}
		
	}
	
	private void ResponseInfinityBattleEnd(WWW respons)
	{
		APIInfinityBattleEndRes res = NetworkProcesser.RecvProcess<APIInfinityBattleEndRes> (respons);
		
		if (res.result == 0)
		{
			if( res.field[0].battle_result[0] == 2 )
			{
				Singleton<UserInfoManager>.Instance.SendHeartCheck();	
				Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.LOBBY_SCENE );
			}
			
			else
			{
				Singleton<GlobalSceneDataManager>.Instance.battleResultData = new BattleResult();
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.player = res.field[0].player[0];
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.levelup_reward  = res.field[0].levelup_reward[0];
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.battle_result = res.field[0].battle_result[0];
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.unit = res.field[0].unit;
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.reward = res.field[0].reward;
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.extra_bonus = res.field[0].extra_bonus;
				Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.BATTLE_RESULT_SCENE );
			}
		}
		
	}
	
	private void ResponseStageBattleEnd(WWW respons)
	{
		APIStageBattleEndRes res = NetworkProcesser.RecvProcess<APIStageBattleEndRes> (respons);
		
		if (res.result == 0)
		{
			if( res.field[0].battle_result[0] == 2 )
			{
				Singleton<UserInfoManager>.Instance.SendHeartCheck();	
				Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.LOBBY_SCENE );
			}
			
			else
			{
				Singleton<GlobalSceneDataManager>.Instance.battleResultData = new BattleResult();
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.player = res.field[0].player[0];
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.levelup_reward  = res.field[0].levelup_reward[0];
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.battle_result = res.field[0].battle_result[0];
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.unit = res.field[0].unit;
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.reward = res.field[0].reward;
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.extra_bonus = res.field[0].extra_bonus;
				// Stage results also copy is_raid, stage_id and difficulty. Treasure is assigned
				// only when present, so otherwise it keeps BattleResult's default.
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.is_raid = res.field[0].is_raid[0];
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.stage_id = res.field[0].stage_id[0];
				Singleton<GlobalSceneDataManager>.Instance.battleResultData.difficulty = res.field[0].difficulty[0];
				if( res.field[0].treasure != null)
				{
					Singleton<GlobalSceneDataManager>.Instance.battleResultData.treasure = res.field[0].treasure;
				}
				
				Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.BATTLE_RESULT_SCENE );
				
			}
		}
		
	}
	
	private int GetIdTowerPrefab(Type_tower typeTower)
	{
		// PLAYER_TOWER gets one prefab ID, and any other value gets the other.
		if(typeTower == Type_tower.PLAYER_TOWER)
		{
			return 110001;
		}
		else
		{
			return 100002;
		}
	}

	public void DeleteHurryUp()
	{
		// Removes the current marker, then finds the child named "redAlert" under the camera
		// tagged cameraUI and destroys it if present.
		if(hurryUpGameObject != null)
		{
			Destroy(hurryUpGameObject);
		}

		
		Camera cameraUI = GameObject.FindGameObjectWithTag("cameraUI").camera;
		if(cameraUI.transform.FindChild("redAlert") != null)
		{
			Destroy(cameraUI.transform.FindChild("redAlert").gameObject);
		}
	}

	public void StopTimerHurryUp()
	{
		// Cancels only the three hurry-up timers by name, unlike the argument-less CancelInvoke
		// used in Reset and ContinueGame.
		CancelInvoke("InvokeSecondTimerHurryUp");
		CancelInvoke("InvokeFirstTimerHurryUp");
		CancelInvoke("InvokeThirdTimerHurryUp");
	}
	
	void OnApplicationPause( bool pause )
	{
		// Unity calls this with true when the app is paused and false when it resumes. Nothing
		// happens before the battle starts or during the tutorial condition also used in
		// GameSetting.
		if( !bGameStart ) return;

		if( !Singleton<GlobalSceneDataManager>.Instance.forReviewMode && Singleton<UserInfoManager>.Instance.TutorialStep < 69 )
		{
			Debug.Log("pause return");
			return;
		}
		
		if( !pause )
		{
			// On resume in a raid, the game stays frozen under "wait_for_request" until
			// check_raid_time answers. ResonseCheckRaidTime lifts that freeze only on result 0.
			if(Singleton<BattleDataController>.Instance.GetBattleType() == Define.BattleType.RAID)
			{
				TimeScaleController.AddTimeScale("wait_for_request", 0);
				RequestCheckRaidTime();
			}
		}
		else
		{
			Pause();
		}
	}

	public void Pause()
	{
		// Goes through the singleton instance and does nothing unless bGameStart is set.
		if(!Singleton<GameManager>.Instance.IsGamePlaying() ) return;
		
		if(Singleton<BattleDataController>.Instance.GetBattleType() == Define.BattleType.RAID)
		{
			// Both branches show the same pause dialog; raids also ask the server for the
			// remaining time.
			pauseDlg_.GetComponent<BattlePauseDlg>().ShowPanel(PauseDlgCallback);
			RequestCheckRaidTime();
		}
		else
		{
			pauseDlg_.GetComponent<BattlePauseDlg>().ShowPanel(PauseDlgCallback);
		}
		
		// The freeze key "battle_pause" is lifted by the Resume and Exit buttons and by
		// OnReturnLobby.
		TimeScaleController.AddTimeScale("battle_pause", 0);
	}
	
	private void PauseDlgCallback(string buttonId)
	{
		if (buttonId == "Resume")
		{
			TimeScaleController.RestoreTimeScale("battle_pause");
			// Recomputes the countdown label from the wall clock, since raid time kept running
			// while paused.
			TimeSpan elapsedTime = DateTime.Now - raidTimeStamp;
			int remainTime = limitTimeRemain_ - (int)elapsedTime.TotalSeconds;
			limitTimeLabel_.text = string.Format( "{0:D2}:{1:D2}", remainTime/60, remainTime%60);
		}
		else if (buttonId == "Exit")
		{
			TimeScaleController.RestoreTimeScale("battle_pause");
			// Exit with its default argument reports a RETIRE result to the server.
			Singleton<GameManager>.Instance.Exit();
		}
		else if (buttonId == "TimeOver" && bShowRaidTimOverDialog == false)
		{
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "タイムオーバーだゾ！\nロビーに戻るよ", OnReturnLobby, Dialog.Option.NONE);
			bShowRaidTimOverDialog = true;
		}
		
		

	}
	
	void RequestCheckRaidTime()
	{
		APICheckRaidTimeReq req = new APICheckRaidTimeReq();
		req.battle_token = Singleton<BattleDataController>.Instance.GetBattleSettingData().GetBattleToken();
		NetworkProcesser.SendProcess("check_raid_time/", req, ResonseCheckRaidTime );	
	}
	
	void ResonseCheckRaidTime(WWW respons)
	{
		APICheckRaidTimeRes res = NetworkProcesser.RecvProcess<APICheckRaidTimeRes> (respons);
		
		if (res.result == 0)
		{
			TimeScaleController.RestoreTimeScale("wait_for_request");
			
			TimeSpan elapsedTime = DateTime.Now - raidTimeStamp;
			int remainTime = limitTimeRemain_ - (int)elapsedTime.TotalSeconds;
			print(res.field[0].join_remain_time);
			print(remainTime);
			// If the local remaining time and the server's join_remain_time differ by more than 30
			// seconds, the server value is adopted and the stamp restarts. Local 200 and server
			// 150 differ by 50, so the limit becomes 150; a difference of 20 keeps the local
			// count.
			if(Mathf.Abs(remainTime - res.field[0].join_remain_time) > 30) //시간 차이를 보정
			{
				limitTimeRemain_ = res.field[0].join_remain_time;
				raidTimeStamp = DateTime.Now;
			}
			
			if(pauseDlg_ != null)
			{
				// The panel receives remainTime as computed before any correction above.
				pauseDlg_.GetComponent<BattlePauseDlg>().ShowRaidPanel(PauseDlgCallback,remainTime);
			}
		}
		else if( bShowRaidTimOverDialog == false )
		{
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "タイムオーバーだゾ！\nロビーに戻るよ", OnReturnLobby, Dialog.Option.NONE);
			bShowRaidTimOverDialog = true;
		}	
		
	}
	
	void OnReturnLobby(string name)
	{
		// Lifts the pause freeze and leaves for the lobby without reporting a result.
		TimeScaleController.RestoreTimeScale("battle_pause");
		Exit( false );
	}
	
	private void ItemUseLog(int id)
	{
		// The id is cast to SkillItemIndex. Five items send a FiveRocks "suseitem" event with
		// value 0, and any other id is ignored.
		switch( (Define.SkillItemIndex)(id) )
		{
		case Define.SkillItemIndex.FREEZE:
			CLog.Log("FiveRocks.TrackEvent : suseitem_time", CLog.LEVEL.NORMAL);
			FiveRocks.TrackEvent("suseitem", "time", 0L);
			break;
		case Define.SkillItemIndex.TORNADO:
			CLog.Log("FiveRocks.TrackEvent : suseitem_tonado", CLog.LEVEL.NORMAL);
			FiveRocks.TrackEvent("suseitem", "tonado", 0L);
			break;
		case Define.SkillItemIndex.METEO:
			CLog.Log("FiveRocks.TrackEvent : suseitem_meteo", CLog.LEVEL.NORMAL);
			FiveRocks.TrackEvent("suseitem", "meteo", 0L);
			break;
		case Define.SkillItemIndex.SLOW:
			CLog.Log("FiveRocks.TrackEvent : suseitem_slow", CLog.LEVEL.NORMAL);
			FiveRocks.TrackEvent("suseitem", "slow", 0L);
			break;
		case Define.SkillItemIndex.INVINCIBLE:
			CLog.Log("FiveRocks.TrackEvent : suseitem_invincible", CLog.LEVEL.NORMAL);
			FiveRocks.TrackEvent("suseitem", "invincible", 0L);
			break;
		}	
	}
}
