/*
 * Runs the friend (PvP) battle start for the lobby. A friend item reports the chosen player id,
 * and StartGame, once its checks pass, starts a chain of server requests; each response handler
 * sends the next request only when its result is 0. The chain fetches the opponent's current team,
 * the enemy spawn JSON, unit master data for every unit involved, the player's own unit details
 * and finally the battle start token. Each result is written into the BattleSettingData held by
 * BattleDataController. The chosen id in selectBattlePlayerId is shared by the whole chain, and
 * the last step loads the battle loading scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvpBattleLobbySceneManager : Singleton<PvpBattleLobbySceneManager> {

	public BattleButtonAnimationController battleStartButton;

	/// <summary>
	/// Id of the friend picked as the opponent. An empty string means no one is picked, and both
	/// the start button and StartGame treat it that way.
	/// </summary>
	private string selectBattlePlayerId = string.Empty;

	void Start () {
	
	}

	public void SetPvpBattleTeamPlayer(string id, Texture texture)
	{
		selectBattlePlayerId = id;

		// The start button is enabled only for a non-empty id, so passing an empty id has the same
		// effect as SetEmptyFriendTeamPlayer.
		if (selectBattlePlayerId != string.Empty)
		{
			battleStartButton.enabled = true;
		}
		else
		{
			battleStartButton.enabled = false;
		}
	}

	public void SetEmptyFriendTeamPlayer()
	{
		selectBattlePlayerId = string.Empty;
		battleStartButton.enabled = false;
	}

	public string GetPvpBattleTeamPlayer()
	{
		return selectBattlePlayerId;
	}

	public void StartGame()
	{
		// A player with zero or fewer RaidHeart cannot start: a dialog is shown and no request is
		// sent.
		if (Singleton<UserInfoManager>.Instance.RaidHeart <= 0)
		{
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "クレヨンが足りないゾ");
			return;
		}

		if (selectBattlePlayerId == string.Empty)
		{
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk","フレンドを選んでね");
			return;
		}
		
		if (GetPvpBattleTeamPlayer() == string.Empty)
		{
			return;
		}

		Singleton<GlobalSceneDataManager>.Instance.currentBattleType = Define.BattleType.FRIEND_BATTLE;

		// This must run before the request chain, because the response handlers write into the
		// setting data created here and read it back through GetBattleSettingData.
		BattleSettingData data = Singleton<BattleDataController>.Instance.CreateBattleSettingData(Singleton<GlobalSceneDataManager>.Instance.currentBattleType);

		RequestBattleTeamInfo();

		Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.BATTLE_START);
	}

	// 体力購入
	private void CallbackHeartPanel(string buttonId)
	{
		if (buttonId == "Yes")
		{
			ShopDlg dlg = Singleton<DialogManager>.Instance.GetDialog<ShopDlg>("ShopDlg");
			if (dlg == null)
			{
				dlg = Singleton<DialogManager>.Instance.AddDialog<ShopDlg>("ShopDlg", null, null, Dialog.Option.BLACK_MASK);
			}
			dlg.OpenTab(ShopDlg.Tab.HEART);
		}
	}

	private void RequestBattleTeamInfo()
	{
		APICurrentTeamUnitReq request = new APICurrentTeamUnitReq();

		request.target_player_id = GetPvpBattleTeamPlayer();

		Debug.Log(GetPvpBattleTeamPlayer());

		NetworkProcesser.SendProcess("current_team_unit/", request, ResponsBattleTeamInfo, true);
	}

	private void ResponsBattleTeamInfo(WWW respons)
	{
		// RecvProcess is called with error checking on. The chain continues only when result is 0,
		// so any other result ends it without loading the battle.
		APICurrentTeamUnitRes response = NetworkProcesser.RecvProcess<APICurrentTeamUnitRes>(respons, enableErrorCheck: true, enableRecv: true);

		if(response.result == 0)
		{
			// データの保存
			if (Singleton<BattleDataController>.Instance.GetBattleSettingData() != null)
			{
				List<PlayerUnitData> dataList = new List<PlayerUnitData>();
				
				foreach(var unit in response.field)
				{
					// Only unit id, level and sc_count come from the server; the other constructor
					// arguments are passed as 0.
					dataList.Add(new PlayerUnitData(0,unit.unit_id,0,unit.level,unit.sc_count));
				}

				// Nullで空けていた分を埋めていく
				if (dataList.Count < 5)
				{
					for (var i = dataList.Count; i < 5; i++)
					{
						dataList.Add(null);
					}
				}

				Singleton<BattleDataController>.Instance.GetBattleSettingData().SetFriendBattleUnitDataList(dataList);
			}
			
			Singleton<GlobalSceneDataManager>.Instance.selectStage = 1;
			
			RequestPvpJson();
		}
	}

	private void RequestPvpJson()
	{
		APIPvpJsonReq request = new APIPvpJsonReq();
		
		request.pvp_id = 1;

		NetworkProcesser.SendProcess("pvp_json/", request, ResponsPvpJson, true);
	}
	
	private void ResponsPvpJson(WWW respons)
	{
		APIPvpJsonRes response = NetworkProcesser.RecvProcess<APIPvpJsonRes>(respons, enableErrorCheck: true, enableRecv: true);
		
		if(response.result == 0)
		{
			// Only the first entry's battle_json is read, and JsonFx turns that JSON text into the
			// enemy spawn data.
			EnemiesSpawnInfo spawnInfo = JsonFx.Json.JsonReader.Deserialize<EnemiesSpawnInfo>(response.field[0].battle_json);
			
			if (Singleton<BattleDataController>.Instance.GetBattleSettingData() != null)
			{
				Singleton<BattleDataController>.Instance.GetBattleSettingData().SetEnemiesSpawnInfo(spawnInfo);
			}

			// 必要なユニット情報をリスト化（ユニットID）
			List<int> tempList = new List<int>();
			
			// Both team walks add an id only if it is not already listed, so a unit id found in
			// both teams is requested only once in the unit master call.
			foreach (var unit in Singleton<UserInfoManager>.Instance.GetMyTeam().GetMyTeamList())
			{
				if (unit == null)
				{
					continue;
				}
				if (!tempList.Contains(unit.UnitId))
				{
					tempList.Add(unit.UnitId);
				}
			}
			
			if (Singleton<BattleDataController>.Instance.GetFriendBattleUnitData() != null)
			{
				int tempCnt = 0;
				
				// tempCnt also counts null slots, so it matches the slot index in the padded
				// five-slot list. With [A, null, B] where B is the friend's profile unit, the
				// leader slot index is set to 2. If several slots match, the last one is kept.
				foreach (var unit in Singleton<BattleDataController>.Instance.GetFriendBattleUnitData())
				{
					if (unit == null)
					{
						tempCnt++;
						continue;
					}

					FriendInfo friendInfo =  Singleton<UserInfoManager>.Instance.GetFriendInfo(selectBattlePlayerId);
					
					if (friendInfo.profileUnitId_ == unit.UnitId)
					{
						Singleton<BattleDataController>.Instance.GetBattleSettingData().SetFriendBattleLeaderSlotindex(tempCnt);
					}
					
					if (!tempList.Contains(unit.UnitId))
					{
							tempList.Add(unit.UnitId);
					}
					
					tempCnt++;
				}
				
			}
			
			RequestUnitMasterData(tempList);
		}
	}
	
	private void RequestUnitMasterData(List<int> unitIdList)
	{
		APIUnitReq request = new APIUnitReq();
		
		request.unit_id_list = unitIdList;
		
		NetworkProcesser.SendProcess("unit/", request, ResponsUnit, true);
	}
	
	private void ResponsUnit(WWW respons)
	{
		APIUnitRes response = NetworkProcesser.RecvProcess<APIUnitRes>(respons, enableErrorCheck: true, enableRecv: true);
		
		if(response.result == 0)
		{
			// Unit master data for all collected ids is stored before the player's own unit
			// details are requested.
			Singleton<BattleDataController>.Instance.GetBattleSettingData().SetUnitMasterData(response.field);
			RequestPlayerUnitData();
		}
	}

	private void RequestPlayerUnitData()
	{
		APIPlayerUnitReq request = new APIPlayerUnitReq();
		request.target_player_id = Singleton<UserInfoManager>.Instance.PlayerId;
		
		// Only non-null team slots send their unique id, so the request carries no placeholder for
		// empty slots.
		foreach (var unit in Singleton<UserInfoManager>.Instance.GetMyTeam().GetMyTeamList())
		{
			if (unit == null)
			{
				continue;
			}
			request.unit_unique_id_list.Add(unit.UniqueID);
		}
		
		NetworkProcesser.SendProcess("player_unit/", request, ResponsPlayerUnit, true);
	}
	
	
	private void ResponsPlayerUnit(WWW respons)
	{
		APIPlayerUnitRes response = NetworkProcesser.RecvProcess<APIPlayerUnitRes>(respons, enableErrorCheck: true, enableRecv: true);
		
		List<PlayerUnitData> dataList = new List<PlayerUnitData>();
		
		if(response.result == 0)
		{
			for(int i = 0; i < response.field.Count; i++)
			{
				PlayerUnitData data = new PlayerUnitData();
				
				data.UniqueID = response.field[i].id;
				data.UnitId = response.field[i].unit_id;
				data.Level = response.field[i].level;
				data.Exp = response.field[i].exp;
				data.SpecialComposeCount = response.field[i].sc_count;
				
				// This places each returned unit at the index of its team slot by adding nulls
				// first when the matching slot index j is past the end of dataList. With slot 0
				// empty and the unit in slot 2, dataList is empty and j is 2, so two nulls are
				// added and the unit lands at index 2. When j is at or below the count, nothing is
				// added and the unit goes at the end.
				for (int j = 0; j < 5; j++)
				{
					if (Singleton<UserInfoManager>.Instance.GetMyTeam().GetMyTeamList()[j] != null && Singleton<UserInfoManager>.Instance.GetMyTeam().GetMyTeamList()[j].UniqueID == data.UniqueID)
					{
						if (j > dataList.Count)
						{
							for (int k = dataList.Count; k < j; k++)
							{
								dataList.Add(null);
							}
						}
					}
				}
				
				dataList.Add(data);
			}
			
			// Trailing empty slots are filled with nulls so the list reaches five entries.
			for (int i = dataList.Count; i < 5; i++)
			{
				dataList.Add(null);
			}
			
			if (Singleton<BattleDataController>.Instance.GetBattleSettingData() != null)
			{
				Singleton<BattleDataController>.Instance.GetBattleSettingData().SetPlayerUnitData(dataList);
			}
			
			RequestBattleStart();
		}
	}
	
	private void RequestBattleStart()
	{
		APIPvpBattleStartReq request = new APIPvpBattleStartReq();
		
		request.player_team = Singleton<UserInfoManager>.Instance.GetMyTeam().teamId;
		// The friend id field is sent empty; the opponent is passed in target_id instead.
		request.select_friend_id = string.Empty;
		request.target_id = selectBattlePlayerId;

		NetworkProcesser.SendProcess("pvp_battle_start/", request, ResponsBattleStart, true);
	}
	
	private void ResponsBattleStart(WWW respons)
	{
		APIPvpBattleStartRes response = NetworkProcesser.RecvProcess<APIPvpBattleStartRes>(respons, enableErrorCheck: true, enableRecv: true);
		
		if(response.result == 0)
		{
			// The battle token is read from the first battle log of the first field.
			Singleton<BattleDataController>.Instance.GetBattleSettingData().SetBattleToken(response.field[0].battle_log[0].battle_token);
			
			Singleton<BattleDataController>.Instance.GetBattleSettingData().SetFriendTeamData(null);
			
			UserStatusForBattle userStatus = new UserStatusForBattle();
			
			// Stats for the player side come from upgrade_info[0].player; the opponent side below
			// uses upgrade_info[0].enemy.
			userStatus.sigen_max = response.field[0].upgrade_info[0].player.sigen_max;
			userStatus.sigen_min = response.field[0].upgrade_info[0].player.sigen_min;
			userStatus.sigen_speed = response.field[0].upgrade_info[0].player.sigen_speed;
			userStatus.tower_hp = response.field[0].upgrade_info[0].player.tower_hp;
			
			Singleton<BattleDataController>.Instance.GetBattleSettingData().SetUserStatus(userStatus);
			
			// フレンドバトルヘルパー情報
			if (Singleton<BattleDataController>.Instance.GetFriendBattleUnitData() != null)
			{
				// The opponent's stats and treasure info are stored only when opponent unit data
				// was set earlier in the chain by ResponsBattleTeamInfo.
				UserStatusForBattle friendUserStatus = new UserStatusForBattle();
				
				friendUserStatus.sigen_max = response.field[0].upgrade_info[0].enemy.sigen_max;
				friendUserStatus.sigen_min = response.field[0].upgrade_info[0].enemy.sigen_min;
				friendUserStatus.sigen_speed = response.field[0].upgrade_info[0].enemy.sigen_speed;
				friendUserStatus.tower_hp = response.field[0].upgrade_info[0].enemy.tower_hp;
				
				Singleton<BattleDataController>.Instance.GetBattleSettingData().SetFriendBattleUserStatus(friendUserStatus);
				Singleton<BattleDataController>.Instance.GetBattleSettingData().SetFriendBattleTreasureInfo(response.field[0].enemy_treasure_info);
			}
			
			
			// The scene load is the last step and happens only after all five responses returned
			// result 0.
			Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.BATTLE_LOADING_SCENE, true, 0.3f, 0f);
		}
	}
}
