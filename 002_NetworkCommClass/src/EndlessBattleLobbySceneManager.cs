/*
 * Drives the two-step endless battle lobby and the chain of server calls that prepares and starts
 * a battle. Start and OnBackButton switch between firstPanelSet and secondPanelSet. The helper
 * panel reports the chosen friend through SetHelperPlayerId or SetEmptyHelper. StartGame checks
 * RaidHeart and creates the battle setting data, then runs one request per step, and each callback
 * starts the next only when result is 0. The steps are: helper team (only when a friend is
 * chosen), stage JSON, unit master data, player units, and battle start. The last success plays
 * the start button animation and loads the battle loading scene one second later.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;
using Torlanor;

public class EndlessBattleLobbySceneManager : Singleton<EndlessBattleLobbySceneManager>, IBattleLobbySelectHelperTeam {

	public GameObject[] firstPanelSet;
	public GameObject[] secondPanelSet;
	public HelperScrollPanel helperPanel;
	
	Texture selectFriendTexture;
	
	public EndlessBattleStartButton battleStartButton;

	public GameObject backButton;

	string selectFriendId = string.Empty;


	// Use this for initialization
	protected override void OnAwake ()
	{
		// Registers this manager with the helper panel so the panel can call SetHelperPlayerId and
		// SetEmptyHelper.
		helperPanel.helperTeamManager_ = this;
	}

	void Start () {
		foreach( GameObject obj in secondPanelSet )
			obj.SetActive(false);
		
		foreach( GameObject obj in firstPanelSet )
			obj.SetActive(true);
	}
	
	public void NextStepButton()
	{
		foreach( GameObject obj in firstPanelSet )
			obj.SetActive(false);
		
		foreach( GameObject obj in secondPanelSet )
			obj.SetActive(true);
		
	}
	
	public int GetSelectHelpItemPrice()
	{
		// Any selected helper is reported as costing 0 here.
		return 0;
	}
	
	public void SetHelperPlayerId(string playerId, Texture texture)
	{
		selectFriendId = playerId;
		selectFriendTexture = texture;
	}
	
	public void SetEmptyHelper()
	{
		selectFriendId = string.Empty;
		selectFriendTexture = null;
	}
	
	public void OnBackButton()
	{
		// The first entry of firstPanelSet tells which step is showing, so the array must not be
		// empty. On the first step Back loads the lobby scene; on the second it returns to the
		// first step.
		if( firstPanelSet[0].activeSelf )
		{
			Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.LOBBY_SCENE, true, 0.3f, 0f);
		}
		else
		{
			foreach( GameObject obj in secondPanelSet )
				obj.SetActive(false);
			
			foreach( GameObject obj in firstPanelSet )
				obj.SetActive(true);
		}
	}
	
	void CallbackRaidHeartPanel( string buttonId )
	{
		// Only a "Yes" answer opens the shop on its heart tab, reusing an existing ShopDlg or
		// adding one with a black mask.
		if( buttonId == "Yes" )
		{
			ShopDlg shopdlg = Singleton< DialogManager >.Instance.GetDialog<ShopDlg>("ShopDlg");
			
			if( shopdlg == null )
				shopdlg = Singleton< DialogManager >.Instance.AddDialog<ShopDlg>("ShopDlg", null, null, Dialog.Option.BLACK_MASK);
			
			shopdlg.OpenTab(ShopDlg.Tab.HEART);
		}
	}
	
	public bool IsStageGameAble()
	{
		// True only while RaidHeart is above zero; StartGame repeats the same test.
		if( Singleton<UserInfoManager>.Instance.RaidHeart <= 0 )
		{
			return false;
		}
		return true;
	}
	
	public void StartGame()
	{
		// With no RaidHeart left, StartGame shows a DefaultOk dialog and returns before any state
		// is changed or any request is sent.
		if( Singleton<UserInfoManager>.Instance.RaidHeart <= 0 )
		{
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "虹のクレヨンが足りないゾ", null, Dialog.Option.NONE );
			return;
		}
		
		Singleton<GlobalSceneDataManager>.Instance.currentBattleType = Define.BattleType.INFINITY_BATTLE;
		
		// The setting data is created before any request; the later callbacks reach it through
		// GetBattleSettingData and fill it step by step.
		BattleSettingData battleSettData = Singleton<BattleDataController>.Instance.CreateBattleSettingData(Singleton<GlobalSceneDataManager>.Instance.currentBattleType);
		
		Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.BATTLE_START, false);
		
		Singleton<GlobalSceneDataManager>.Instance.selectStage = 29;
		
		// An empty selectFriendId means no helper: friend team data is cleared and the helper team
		// request is skipped.
		if( selectFriendId == string.Empty )
		{
			battleSettData.SetFriendTeamData(null);
			RequestInfinityStageJson();
		}
		else
		{
			bool findfriend = false;
			// Sets helpRemainSec_ to 86400 on the first friend entry whose id matches the chosen
			// friend.
			foreach( FriendInfo info in Singleton<UserInfoManager>.Instance.GetFriendList() )
			{
				if( info.friendId_ == selectFriendId )
				{
					info.helpRemainSec_ = 86400;
					findfriend = true;
					break;
				}
			}
			
			if (Singleton<GlobalSceneDataManager>.Instance.selectHelperInfo != null)
			{
				// Removes the selected helper entry, when one is set, from the user's helper list.
				Singleton<UserInfoManager>.Instance.GetHelperList().Remove(Singleton<GlobalSceneDataManager>.Instance.selectHelperInfo);
			}
			
			RequestHelperTeam();
		}
	}
	
	void RequestHelperTeam()
	{
		APICurrentTeamUnitReq dataInfo = new APICurrentTeamUnitReq();
		dataInfo.target_player_id = selectFriendId;
		
		NetworkProcesser.SendProcess("current_team_unit/", dataInfo,  ResponsHelperTeam, true);
	}
	
	void ResponsHelperTeam(WWW respons)
	{
		APICurrentTeamUnitRes dataInfo = NetworkProcesser.RecvProcess<APICurrentTeamUnitRes>(respons, null, true, true);
		
		// On any nonzero result in this chain, no further request is sent and the battle does not
		// start.
		if (dataInfo.result == 0)
		{
			if( Singleton<BattleDataController>.Instance.GetBattleSettingData() != null )
				Singleton<BattleDataController>.Instance.GetBattleSettingData().SetFriendTeamData( new FriendTeamData( selectFriendId, dataInfo.field , selectFriendTexture ) );
			
			RequestInfinityStageJson();
		}
	}

	void RequestInfinityStageJson()
	{
		APIInfinityJsonReq dataInfo = new APIInfinityJsonReq();
		dataInfo.infinity_id = 1;
		NetworkProcesser.SendProcess("infinity_json/", dataInfo,  ResponsInfinityStageJson, true);
	}

	void ResponsInfinityStageJson(WWW respons)
	{
		APIInfinityJsonRes dataInfo = NetworkProcesser.RecvProcess<APIInfinityJsonRes>(respons, null, true, true);
		
		if (dataInfo.result == 0)
		{
			// Only the first field entry is read; its battle_json string is parsed with JsonFx
			// into the enemy spawn list.
			EnemiesSpawnInfo info =  JsonReader.Deserialize<EnemiesSpawnInfo>(dataInfo.field[0].battle_json);
			
			if( Singleton<BattleDataController>.Instance.GetBattleSettingData() != null )
				Singleton<BattleDataController>.Instance.GetBattleSettingData().SetEnemiesSpawnInfo(info);

			// Builds one list of distinct unit ids from enemies, the player's team and the helper
			// team, so master data comes in one request. For example, enemies 5, 5, 7 and team 7,
			// 9 give 5, 7, 9.
			List<int> unitIdList = new List<int>();


			foreach( EnemySpawnInfo enemyInfo in info.enemiesSpawnInfo )
			{
				if( unitIdList.Contains( enemyInfo.idEnemy_ ) == false )
					unitIdList.Add( enemyInfo.idEnemy_ );
			}
			
			foreach (PlayerUnitData playerUnitData in Singleton<UserInfoManager>.Instance.GetMyTeam().GetMyTeamList())
			{
				// Empty team slots are null and skipped.
				if( playerUnitData == null )
					continue;
				if( unitIdList.Contains( playerUnitData.UnitId ) == false )
					unitIdList.Add( playerUnitData.UnitId );
			}

			// Helper units are added only when friend team data exists, which is set by the helper
			// branch of the chain.
			if( Singleton<BattleDataController>.Instance.GetFriendTeamData() != null )
			{
				foreach( PlayerUnitData playerUnitData in Singleton<BattleDataController>.Instance.GetFriendTeamData().GetTeamUnitList() )
				{
					if( playerUnitData == null )
						continue;
					
					if( unitIdList.Contains( playerUnitData.UnitId ) == false )
						unitIdList.Add( playerUnitData.UnitId );
				}
			}

			RequestUnitMasterData( unitIdList );
		}
	}

	void RequestUnitMasterData( List<int> unitIdList )
	{
		APIUnitReq dataInfo = new APIUnitReq();
		dataInfo.unit_id_list = unitIdList;
		NetworkProcesser.SendProcess("unit/", dataInfo,  ResponsUnit, true);
	}

	void ResponsUnit(WWW respons)
	{
		APIUnitRes dataInfo = NetworkProcesser.RecvProcess<APIUnitRes>(respons, null, true, true);
		
		if (dataInfo.result == 0)
		{
			// Stores the master records for all ids collected in the stage step.
			Singleton<BattleDataController>.Instance.GetBattleSettingData().SetUnitMasterData(dataInfo.field);
			
			RequestPlayerUnitData();
		}
		
	}
	
	void RequestPlayerUnitData()
	{
		APIPlayerUnitReq dataInfo = new APIPlayerUnitReq();
		
		// Asks for the player's own units by unique id, one per non-empty team slot.
		dataInfo.target_player_id = Singleton<UserInfoManager>.Instance.PlayerId;
		
		//my team list
		foreach (PlayerUnitData playerUnitData in Singleton<UserInfoManager>.Instance.GetMyTeam().GetMyTeamList())
		{
			if( playerUnitData == null )
				continue;
			dataInfo.unit_unique_id_list.Add(playerUnitData.UniqueID);
		}
		
		NetworkProcesser.SendProcess("player_unit/", dataInfo,  ResponsPlayerUnit, true);
	}
	
	
	void ResponsPlayerUnit(WWW respons)
	{
		APIPlayerUnitRes dataInfo = NetworkProcesser.RecvProcess<APIPlayerUnitRes>(respons, null, true, true);
		
		List<PlayerUnitData> settingPlayerUnitData = new List<PlayerUnitData>();
		
		if (dataInfo.result == 0)
		{
			
			// Rebuilds each returned record as PlayerUnitData and places it at its team slot
			// index. Example: with slots A, empty, B and a response listing A then B, A goes in at
			// index 0. For B, slot 2 matches and 2 > 1, so one null is added first. That gives A,
			// null, B, which the padding loop extends to A, null, B, null, null.
			for (int cnt = 0; cnt < dataInfo.field.Count; cnt++)
			{
				PlayerUnitData playerData = new PlayerUnitData();
				
				playerData.UniqueID = dataInfo.field[cnt].id;
				playerData.UnitId = dataInfo.field[cnt].unit_id;
				playerData.Level = dataInfo.field[cnt].level;
				playerData.Exp = dataInfo.field[cnt].exp;
				playerData.SpecialComposeCount = dataInfo.field[cnt].sc_count;
				
				// Reads team slots 0 to 4; nulls are inserted only when the matching slot lies
				// beyond the current end of the list.
				for (int i = 0; i < 5; i++)
				{
					if (Singleton<UserInfoManager>.Instance.GetMyTeam().GetMyTeamList()[i] != null && Singleton<UserInfoManager>.Instance.GetMyTeam().GetMyTeamList()[i].UniqueID == playerData.UniqueID && i > settingPlayerUnitData.Count)
					{
						for (int forcnt = settingPlayerUnitData.Count; forcnt < i; forcnt++)
						{
							settingPlayerUnitData.Add(null);
						}
					}
				}
				
				settingPlayerUnitData.Add(playerData);
				
			}
			
			// Pads the list to five entries when fewer units came back.
			for( int i = settingPlayerUnitData.Count; i < 5; i++ )
			{
				settingPlayerUnitData.Add( null );
			}

			
			if( Singleton<BattleDataController>.Instance.GetBattleSettingData() != null )
				Singleton<BattleDataController>.Instance.GetBattleSettingData().SetPlayerUnitData(settingPlayerUnitData);
			
			RequestBattleStart();
		}
		
		
	}
	
	void RequestBattleStart()
	{
		APIInfinityBattleStartReq requestDataInfo = new APIInfinityBattleStartReq();
		
		requestDataInfo.player_team = Singleton<UserInfoManager>.Instance.GetMyTeam().teamId;
		// The friend id is sent even when empty, which means no helper was chosen.
		requestDataInfo.select_friend_id = selectFriendId;
		
		NetworkProcesser.SendProcess("infinity_battle_start/", requestDataInfo,  ResponsInfinityBattleStart, true);
	}
	
	void ResponsInfinityBattleStart(WWW respons)
	{
		APIInfinityBattleStartRes dataInfo = NetworkProcesser.RecvProcess<APIInfinityBattleStartRes>(respons, null, true, true);
		
		if (dataInfo.result == 0)
		{
			// Reads only the first field entry and the first element of its battle_log and
			// upgrade_info.
			Singleton<BattleDataController>.Instance.GetBattleSettingData().SetBattleToken(dataInfo.field[0].battle_log[0].battle_token);
			
			UserStatusForBattle userStatus = new UserStatusForBattle();
			userStatus.sigen_max = dataInfo.field[0].upgrade_info[0].sigen_max;
			userStatus.sigen_min = dataInfo.field[0].upgrade_info[0].sigen_min;
			userStatus.sigen_speed = dataInfo.field[0].upgrade_info[0].sigen_speed;
			userStatus.tower_hp = dataInfo.field[0].upgrade_info[0].tower_hp;
			Singleton<BattleDataController>.Instance.GetBattleSettingData().SetUserStatus(userStatus);
			// When friend battle unit data exists, the same resource and tower values go to the
			// friend side too, with its leader slot index set to 1.
			if ((object)Singleton<BattleDataController>.Instance.GetFriendBattleUnitData() != null)
			{
				Singleton<BattleDataController>.Instance.GetBattleSettingData().SetFriendBattleUserStatus(userStatus);
				Singleton<BattleDataController>.Instance.GetBattleSettingData().SetFriendBattleLeaderSlotindex(1);
			}
			battleStartButton.StartAnimation();
			// After the start animation begins and Back is hidden, the battle loading scene is
			// loaded one second later.
			backButton.SetActive(false);
			
			Invoke( "InvokeBattleLoadingScene", 1.0f );
		}
	}
	
	void InvokeBattleLoadingScene()
	{
		Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.BATTLE_LOADING_SCENE, true, 0.3f, 0f);
	}



}
