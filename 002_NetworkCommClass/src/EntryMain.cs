/*
 * Drives the loading screen: a fixed chain of 27 server requests fills client-side masters and
 * player state strictly one after another, then downloads asset bundles not yet cached, loads
 * world map path prefabs, replays pending purchases and finally readies the start button. Each
 * request method sends one API call, and its response handler, on success, stores the data,
 * increments step_ and calls NowStepProc, which runs the next entry of stepProcFunc_. The enum
 * order and the array order must therefore match. The first response also spawns a coin mini-game,
 * whose collected coins SendGainCoin reports before the next scene loads. The progress bar fills
 * its first half during the request chain and its second half during bundle downloads.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class EntryMain : MonoBehaviour {
	/// <summary>
	/// Signature shared by every request method, so the step table can call them by index without
	/// arguments.
	/// </summary>
	private delegate void StepProcFunc();
	/// <summary>
	/// Each value is the index into stepProcFunc_ of the method that runs that step. MAX_STEP_COUNT
	/// is a sentinel equal to the number of real steps (27), used only for progress math.
	/// </summary>
	private enum STEP {
		REQUEST_MINI_GAME_DATA = 0,
		REQUEST_PURCHASE_ITEM_DATA,
		REQUEST_FORCE_DISCONNECT_PROC,
		REQUEST_SC_COMM_VALUSE,
		REQUEST_UNIT_MASTER,
		REQUEST_UNIT_LEADER_SKILL_MASTER,
		REQUEST_PLAYER_EXP_MASTER,
		REQUEST_PLAYER_STAGE_CLEAR_DATA,
		REQUEST_UNIT_EXP_MASTER,
		REQUEST_GROW_TYPE_VALUE,
		REQUEST_COMPOSITION_RARE_EXP,
		REQUEST_COMPOSITION_SC_PERCENT,
		REQUEST_ITEM_MASTER,
		REQUEST_UNIT_SELL_PRICE_MASTER,
		REQUEST_MY_UPGRADE_LEVEL,
		REQUEST_MY_UNIT,
		REQUEST_MY_TEAM,
		REQUEST_MY_BOOSTER_STATE,
		REQUEST_COLLECTION,
		REQUEST_MY_ITEM,
		REQUEST_MY_FRIEND,
		REQUEST_STAGE_STATE,
		REQUEST_TREASURE_MASTER,
		REQUEST_MY_TREASURE,
		REQUEST_TEASURE_POSITION,
		REQUEST_NOTICE_DATA,
		REQUEST_ASSETBUNDLE,
		MAX_STEP_COUNT,
	}

	[SerializeField]
	private UIProgressBar entryProgress_ = null;
	[SerializeField]
	private UILabel stepLabel_ = null;
	/// <summary>
	/// Bundles that need downloading, built from the assetbundle_all response. It is created in
	/// Start and cleared whenever the bundle step restarts.
	/// </summary>
	private List<BundleInfo> bundleInfoList_ = null;

	/// <summary>
	/// Counts finished downloads and also serves as the index of the next bundle in bundleInfoList_
	/// to download.
	/// </summary>
	private int abCompleteLoadCount_ = 0;
	/// <summary>
	/// Number of bundles queued for download. It is set once the queue is built and is the end
	/// condition for the sequential download loop.
	/// </summary>
	private int abTotalCount_ = 0;

	/// <summary>
	/// Request methods in the same order as STEP. Inserting a step means adding it at the same
	/// position in both places, or the wrong request runs for a given step_.
	/// </summary>
	private StepProcFunc[] stepProcFunc_ = null;
	/// <summary>
	/// Current position in the request chain. Only response handlers, plus the skip branch of the
	/// force-disconnect step, advance it, so a retry that calls NowStepProc repeats the same step.
	/// </summary>
	private STEP step_ = STEP.REQUEST_MINI_GAME_DATA;

	[SerializeField]
	private GameObject unitPrefab_;

	[SerializeField]
	private StartButtonController startButtonController;

	/// <summary>
	/// Instance created from unitPrefab_ in InitMiniGame. SendGainCoin reads its
	/// LoadingGameController, so it must exist before that call.
	/// </summary>
	private GameObject miniGame;

	void Awake()
	{
		// Resets the chain so that each new instance of the scene starts from the first request.
		step_ = STEP.REQUEST_MINI_GAME_DATA;
		stepProcFunc_ = new StepProcFunc[] {
			RequestMiniGameData,
			RequestPurchaseItemData,
			RequestForceDisconnectProc,
			RequestScCommValuse,
			RequestUnitMasterData,
			RequestUnitLeaderSkillMasterData,
			RequestPlayerExpMasterData,
			RequestPlayerStageClearData,
			RequestUnitExpMasterData,
			RequestGrowTypeValueData,
			RequestCompositionRareExpData,
			RequestCompositionScPercentData,
			RequestItemMasterData,
			RequestUnitSellPriceMasterData,
			RequestMyUpgradeLevel,
			RequestMyUnitList,
			RequestMyTeamList,
			ReqeustMyBoosterState,
			RequestCollectionData,
			RequestMyItem,
			RequestMyFriend,
			RequestStageState,
			RequestTreasureMasterData,
			RequestMyTreasure,
			RequestTreasurePosition,
			RequestNoticeData,
			RequestAssetbundleList,
		};

		// The static masters are initialised here, before any response handler adds entries to
		// them. This keeps a repeat visit to this scene from appending onto data left from the
		// previous load.
		UnitEtcInfoMaster.Init();
		SkillItemMaster.Init();
		LeaderSkillMaster.Init();
		TreasureMaster.Init();
		StageStateMaster.Init();
		Singleton<GlobalSceneDataManager>.Instance.Reset();
	}

	void Start()
	{
		// Closes dialogs left open from a previous scene before the chain starts.
		Singleton<DialogManager>.Instance.CloseAll(false);
		// The bundle list must exist before RequestAssetbundleList clears it, which happens at the
		// end of the chain.
		bundleInfoList_ = new List<BundleInfo>();

		stepLabel_.text = "データを読み込んでるゾ";
		NowStepProc();

	}

	void NowStepProc()
	{
		// Maps the step index onto the first half of the bar. With MAX_STEP_COUNT at 27, the
		// divisor is 26, so step 13 gives 13/26*0.5 = 0.25 and the last step (26) gives 0.5. The
		// bundle download phase then fills 0.5 to 1.0.
		entryProgress_.value = ((float)step_ / (float)(STEP.MAX_STEP_COUNT - 1)) * 0.5f;
		// Runs the request for the current step. Each request returns at once and the chain
		// continues from its response callback.
		stepProcFunc_[(int)step_]();
	}

	void RequestMiniGameData()
	{
		APIRemainMinigameCoinReq sendData = new APIRemainMinigameCoinReq();
		NetworkProcesser.SendProcess("remain_minigame_coin/", sendData, ResponseRemainMinigameCoin, false);
	}

	/// <summary>
	/// Spawns the mini-game with the coin limit reported by the server. If a TouchContainer object
	/// with a UIButton exists, its clicks are wired to the game's Jump.
	/// </summary>
	void InitMiniGame(int remainCoins){
		miniGame = Instantiate(unitPrefab_) as GameObject;
		miniGame.GetComponent<LoadingGameController>().maxCoins = remainCoins;

		GameObject t = GameObject.Find("TouchContainer");

		if (t != null) {
			EventDelegate.Add (t.GetComponent<UIButton> ().onClick, miniGame.GetComponent<LoadingGameController> ().Jump);
		}
	}


	void ResponseRemainMinigameCoin(WWW respons)
	{
		APIRemainMinigameCoinRes recvData = NetworkProcesser.RecvProcess<APIRemainMinigameCoinRes>(respons);

		// On any result other than SUCCESS this handler neither advances step_ nor calls
		// NowStepProc, so the chain stops at this step. Every response handler below follows the
		// same pattern.
		if (recvData.result == (int)ResponseCode.SUCCESS)
		{
			// Only the first entry of field is read for the remaining coin count.
			InitMiniGame (recvData.field [0].coin);
			step_++;
			NowStepProc();
		}
	}

	void RequestPurchaseItemData()
	{
		APISealProductAllReq sendData = new APISealProductAllReq();
		sendData.product_type = ShopItemInfo.Seal.ProductSealType;
		NetworkProcesser.SendProcess("seal_product_all/", sendData, ResponseSealProductAll, false);
	}

	/// <summary>
	/// 破魔石パック
	/// </summary>
	/// <param name="respons">Respons.</param>
	void ResponseSealProductAll(WWW respons)
	{
		APISealProductAllRes recvData = NetworkProcesser.RecvProcess<APISealProductAllRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			// Collects every product id of the requested product type. PurchaseManager then checks
			// for unfinished purchases of these products; CheckNotCompetedPurchase reads the
			// result after all resources are loaded.
			List<string> purchaseItemId = new List<string>();
			for(int i = 0; i < recvData.field.Count; i ++)
			{
				purchaseItemId.Add(recvData.field[i].product_id);
			}

			// The manager is cleared first so the incomplete-purchase check starts from an empty
			// state.
			Singleton<PurchaseManager>.Instance.Clear();
			Singleton<PurchaseManager>.Instance.CheckNotCompletedPurchaseInfo(purchaseItemId.ToArray());

			step_++;
			NowStepProc();
		}
	}

	void RequestForceDisconnectProc()
	{
		APIForceDisconnectReq sendData = new APIForceDisconnectReq();
		BattleLog battleLog = Singleton<BattleDataController>.Instance.GetCurrentBattleLog();

		// A force-disconnect report is sent only when a battle log exists, that battle did not
		// complete, and at least one item was used in it. In every other case the step is skipped
		// at once without a server call.
		if (battleLog != null && !battleLog.IsBattleComplete () && battleLog.GetUsedItemList().Count > 0) {
			Debug.Log (battleLog.GetUsedItemList().Count);
			Debug.Log ("RequestForceDisconnectProc");
			sendData.battle_token = battleLog.GetBattleToken ();
			sendData.use_item_list = battleLog.GetUsedItemList ();

			NetworkProcesser.SendProcess ("force_disconnect/", sendData, ResponseForceDisconnect, false);
			// The log is ended right after the request is sent, without waiting for the response.
			// A later entry into this step therefore finds the battle no longer pending.
			Singleton<BattleDataController>.Instance.GetCurrentBattleLog ().BattleLogEnd ();
		} else {
			step_++;
			NowStepProc ();
		}
	}


	void ResponseForceDisconnect(WWW respons)
	{
		APIForceDisconnectRes recvData = NetworkProcesser.RecvProcess<APIForceDisconnectRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			step_++;
			NowStepProc();
		}
	}

	void RequestScCommValuse()
	{
		APIScCommValuseReq sendData = new APIScCommValuseReq();
		NetworkProcesser.SendProcess("sc_comm_value/", sendData, ResponseScCommValuse, false);
	}
	
	void ResponseScCommValuse(WWW respons)
	{
		APIScCommValuseRes recvData = NetworkProcesser.RecvProcess<APIScCommValuseRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			// Every shared constant is read from the first record only. lastMapArea_ set here
			// later decides how many world path prefabs LoadWorldMapPath loads.
			ScCommValuse.lastStage_ = recvData.field[0].last_stage;
			ScCommValuse.lastMapArea_ = recvData.field[0].last_map_area;
			ScCommValuse.minRaidLevel_ = recvData.field[0].min_raid_level;
			ScCommValuse.minInfinityLevel_ = recvData.field[0].min_infinity_level;
			ScCommValuse.minPvpLevel_ = recvData.field[0].min_pvp_level;
			ScCommValuse.giftStorageDay_ = recvData.field[0].gift_storage_day;
			ScCommValuse.newTeamPrice_ = recvData.field[0].new_team_price;
			ScCommValuse.stageContinueSeal_ = recvData.field[0].stage_continue_seal;
			ScCommValuse.maxLimitFriendCount = recvData.field[0].max_friend_count;
			ScCommValuse.maxLimitFriendRequestCount = recvData.field[0].max_request_friend_count;
			ScCommValuse.clearTicketNormalCount = recvData.field[0].clear_ticket_normal_count;
			ScCommValuse.clearTicketHardCount = recvData.field[0].clear_ticket_hard_count;
			ScCommValuse.clearTicketVeryHardCount = recvData.field[0].clear_ticket_veryhard_count;
			ScCommValuse.maxLimitclearTicketCount = recvData.field[0].max_limit_clear_ticket_count;
			ScCommValuse.maxLimitUnitCount = recvData.field[0].max_unit_count;

			step_++;
			NowStepProc();
		}
	}

	void RequestUnitMasterData()
	{
		APIUnitAllReq sendData = new APIUnitAllReq();
		NetworkProcesser.SendProcess("unit_all/", sendData, ResponseUnitAll, false);
	}
	
	void ResponseUnitAll(WWW respons)
	{
		APIUnitAllRes recvData = NetworkProcesser.RecvProcess<APIUnitAllRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			Singleton<UnitInfoManager>.Instance.SetUnitInfo(recvData.field.ToArray());
			step_++;
			NowStepProc();
		}
	}

	void RequestUnitLeaderSkillMasterData()
	{
		APIUnitLeaderSkillAllReq sendData = new APIUnitLeaderSkillAllReq();
		NetworkProcesser.SendProcess("unit_leader_skill_all/", sendData, ResponseUnitLeaderSkillAll, false);
	}
	
	void ResponseUnitLeaderSkillAll(WWW respons)
	{
		APIUnitLeaderSkillAllRes recvData = NetworkProcesser.RecvProcess<APIUnitLeaderSkillAllRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			for(int i = 0; i < recvData.field.Count; i++)
			{
				// The numeric type from the server is cast straight to LeaderSkillType, so the
				// server values must match that enum's numbering.
				LeaderSkillMaster.SetMaster(recvData.field[i].id, (Define.LeaderSkillType)recvData.field[i].type, recvData.field[i].min, recvData.field[i].max
				                            , recvData.field[i].cool_time, recvData.field[i].active_time, recvData.field[i].desc, recvData.field[i].name);
			}

			step_++;
			NowStepProc();
		}
	}

	void RequestPlayerExpMasterData()
	{
		APIPlayerExpAllReq sendData = new APIPlayerExpAllReq();
		NetworkProcesser.SendProcess("player_exp_all/", sendData, ResponsPlayerExpAll, false);
	}
	
	void ResponsPlayerExpAll(WWW respons)
	{
		APIPlayerExpAllRes recvData = NetworkProcesser.RecvProcess<APIPlayerExpAllRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			// Builds the player level table from each record's total, in the order the server
			// returns them, and replaces the table in UserInfoManager with it.
			List<int> expInfo = new List<int>();
			for(int i = 0; i < recvData.field.Count; i ++)
			{
				expInfo.Add(recvData.field[i].total);
			}
			Singleton<UserInfoManager>.Instance.SetUserExpTable(expInfo);
			step_++;
			NowStepProc();
		}
	}

	void RequestPlayerStageClearData()
	{
		APIPlayerStageClearInfoReq sendData = new APIPlayerStageClearInfoReq();
		NetworkProcesser.SendProcess("player_stage_clear_info/", sendData, ResponsPlayerStageClearInfo, false);
	}
	
	void ResponsPlayerStageClearInfo(WWW respons)
	{
		APIPlayerStageClearInfoRes recvData = NetworkProcesser.RecvProcess<APIPlayerStageClearInfoRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			// Existing clear records are removed first, so the list reflects only this response.
			Singleton<UserInfoManager>.Instance.ClearStageClearInfo();
			for(int i = 0; i < recvData.field.Count; i ++)
			{
				Singleton<UserInfoManager>.Instance.AddStageClearInfo(recvData.field[i].stage_id, (Define.BattleDifficulty)recvData.field[i].difficulty);
			}
			step_++;
			NowStepProc();
		}
	}

	void RequestUnitExpMasterData()
	{
		APIUnitExpAllReq sendData = new APIUnitExpAllReq();
		NetworkProcesser.SendProcess("unit_exp_all/", sendData, ResponsUnitExpAll, false);

	}
	
	void ResponsUnitExpAll(WWW respons)
	{
		APIUnitExpAllRes recvData = NetworkProcesser.RecvProcess<APIUnitExpAllRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			// The same pattern as the player table, but the list of totals becomes the unit
			// experience table.
			List<int> unitExpInfo = new List<int>();
			for(int i = 0; i < recvData.field.Count; i ++)
			{
				unitExpInfo.Add(recvData.field[i].total);
			}
			Singleton<UnitInfoManager>.Instance.SetUnitExpTable(unitExpInfo);
			step_++;
			NowStepProc();
		}
	}

	void RequestGrowTypeValueData()
	{
		APIUnitGrowTypeValueAllReq sendData = new APIUnitGrowTypeValueAllReq();
		NetworkProcesser.SendProcess("unit_grow_type_value_all/", sendData, ResponsUnitGrowTypeValuseAll, false);
	}
	
	void ResponsUnitGrowTypeValuseAll(WWW respons)
	{
		APIUnitGrowTypeValueAllRes recvData = NetworkProcesser.RecvProcess<APIUnitGrowTypeValueAllRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			for(int i = 0; i < recvData.field.Count; i ++)
			{
				// grow_value is cast to float as it is stored per grow type.
				UnitEtcInfoMaster.AddGrowType(recvData.field[i].grow_type, (float)recvData.field[i].grow_value);
			}
			step_++;
			NowStepProc();
		}
	}

	void RequestCompositionRareExpData()
	{
		APICompositionRareExpAllReq sendData = new APICompositionRareExpAllReq();
		NetworkProcesser.SendProcess("composition_rare_exp_all/", sendData, ResponsCompositionRareExpAll, false);
	}
	
	void ResponsCompositionRareExpAll(WWW respons)
	{
		APICompositionRareExpAllRes recvData = NetworkProcesser.RecvProcess<APICompositionRareExpAllRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			Singleton<UnitInfoManager>.Instance.SetCompositionMasterDataRareExp(recvData.field);
			step_++;
			NowStepProc();
		}
	}

	void RequestCompositionScPercentData()
	{
		APICompositionScPercentAllReq sendData = new APICompositionScPercentAllReq();
		NetworkProcesser.SendProcess("composition_sc_percent_all/", sendData, ResponsCompositionScPercentAll, false);
	}

	void ResponsCompositionScPercentAll(WWW respons)
	{
		APICompositionScPercentAllRes recvData = NetworkProcesser.RecvProcess<APICompositionScPercentAllRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			Singleton<UnitInfoManager>.Instance.SetCompositionMasterDataScPercent(recvData.field);
			step_++;
			NowStepProc();
		}
	}
	
	void RequestItemMasterData()
	{
		APIItemAllReq sendData = new APIItemAllReq();
		NetworkProcesser.SendProcess("item_all/", sendData, ResponsItemAll, false);
	}
	
	void ResponsItemAll(WWW respons)
	{
		APIItemAllRes recvData = NetworkProcesser.RecvProcess<APIItemAllRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			for(int i = 0; i < recvData.field.Count; i ++)
			{
				SkillItemMaster.SetMaster(recvData.field[i].item_id, recvData.field[i].name, recvData.field[i].description, recvData.field[i].coin_price);
			}
			step_++;
			NowStepProc();
		}
	}

	void RequestUnitSellPriceMasterData()
	{
		APIUnitSellPriceAllReq sendData = new APIUnitSellPriceAllReq();
		NetworkProcesser.SendProcess("unit_sell_price_all/", sendData, ResponsUnitSellPriceAll, false);
	}

	void ResponsUnitSellPriceAll(WWW respons)
	{
		APIUnitSellPriceAllRes recvData = NetworkProcesser.RecvProcess<APIUnitSellPriceAllRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			for(int i = 0; i < recvData.field.Count; i ++)
			{
				// Each sell price is keyed by rarity and level.
				UnitEtcInfoMaster.AddUnitPrice(recvData.field[i].rare, recvData.field[i].level, recvData.field[i].price);
			}
			step_++;
			NowStepProc();
		}
	}

	void RequestMyUpgradeLevel()
	{
		APIPlayerUpgradeLevelAllReq sendData = new APIPlayerUpgradeLevelAllReq();
		NetworkProcesser.SendProcess("player_upgrade_level_all/", sendData, ResponsPlayerUpgradeLevelAll, false);
	}
	
	void ResponsPlayerUpgradeLevelAll(WWW respons)
	{
		APIPlayerUpgradeLevelAllRes recvData = NetworkProcesser.RecvProcess<APIPlayerUpgradeLevelAllRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			for(int i = 0; i < recvData.field.Count; i ++)
			{
				// Matches the server's type string against each PlayerUpgradeType name in lower
				// case. A record of type "attack" would match a member named ATTACK. Records that
				// match no member below NUM are skipped silently.
				for(int j = 0; j < (int)Define.PlayerUpgradeType.NUM; j ++)
				{
					if(recvData.field[i].type == ((Define.PlayerUpgradeType)j).ToString().ToLower())
					{
						Singleton<UserInfoManager>.Instance.SetUpgradeLevel((Define.PlayerUpgradeType)j, recvData.field[i].level);
						break;
					}
				}
			}
			step_++;
			NowStepProc();
		}
	}

	void RequestMyUnitList()
	{
		APIPlayerUnitAllReq sendData = new APIPlayerUnitAllReq();
		NetworkProcesser.SendProcess("player_unit_all/", sendData, ResponsPlayerUnitAll, false);
	}
	
	void ResponsPlayerUnitAll(WWW respons)
	{
		APIPlayerUnitAllRes recvData = NetworkProcesser.RecvProcess<APIPlayerUnitAllRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			// Owned units are cleared first so the list mirrors this response. AddUnit is called
			// with false for each record.
			Singleton<UserInfoManager>.Instance.ClearUnit();
			for(int i = 0; i < recvData.field.Count; i ++)
			{
				PlayerUnitData data = new PlayerUnitData();
				data.UniqueID = recvData.field[i].id;
				data.UnitId = recvData.field[i].unit_id;
				data.Level = recvData.field[i].level;
				data.Exp = recvData.field[i].exp;
				data.SpecialComposeCount = recvData.field[i].sc_count;
				Singleton<UserInfoManager>.Instance.AddUnit(data, false);
			}
			step_++;
			NowStepProc();
		}
	}

	void RequestMyTeamList()
	{
		APIPlayerTeamAllReq sendData = new APIPlayerTeamAllReq();
		NetworkProcesser.SendProcess("player_team_all/", sendData, ResponsPlayerTeam, false);
	}
	
	void ResponsPlayerTeam(WWW respons)
	{
		APIPlayerTeamAllRes recvData = NetworkProcesser.RecvProcess<APIPlayerTeamAllRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			Singleton<UserInfoManager>.Instance.ClearMyTeam();
			for(int i = 0; i < recvData.field.Count; i ++)
			{
				PlayerTeamData playerTeamData = new PlayerTeamData();
				playerTeamData.teamId = recvData.field[i].team_id;
				// Slots 1 to 5 from the server map to team indices 0 to 4.
				playerTeamData.SetTeamUnit(0, recvData.field[i].slot1);
				playerTeamData.SetTeamUnit(1, recvData.field[i].slot2);
				playerTeamData.SetTeamUnit(2, recvData.field[i].slot3);
				playerTeamData.SetTeamUnit(3, recvData.field[i].slot4);
				playerTeamData.SetTeamUnit(4, recvData.field[i].slot5);
				// The server's leader_slot is one-based, with 0 also accepted. A value of 3
				// becomes index 2, while 0 and 1 both become index 0.
				if(recvData.field[i].leader_slot == 0)
				{
					playerTeamData.SetLeaderSlot(0);
				}
				else
				{
					playerTeamData.SetLeaderSlot(recvData.field[i].leader_slot - 1);
				}
				
				Singleton<UserInfoManager>.Instance.AddMyTeam(playerTeamData);
			}
			step_++;
			NowStepProc();
		}
	}

	void ReqeustMyBoosterState()
	{
		APIPlayerActiveBoosterReq sendData = new APIPlayerActiveBoosterReq();
		NetworkProcesser.SendProcess("player_active_booster/", sendData, ResponsPlayerActiveBooster, false);
	}
	
	void ResponsPlayerActiveBooster(WWW respons)
	{
		APIPlayerActiveBoosterRes recvData = NetworkProcesser.RecvProcess<APIPlayerActiveBoosterRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			// An empty list leaves the booster fields untouched. Otherwise only the first booster
			// is stored.
			if(recvData.field.Count > 0)
			{
				Singleton<UserInfoManager>.Instance.BoosterCategory = recvData.field[0].category;
				Singleton<UserInfoManager>.Instance.BoosterSec = recvData.field[0].remaining_time;
				// Records the local time the remaining seconds were received, so elapsed time can
				// be measured from that moment.
				Singleton<UserInfoManager>.Instance.boosterTimeStamp_ = System.DateTime.Now;
			}
			step_++;
			NowStepProc();
		}
	}
	
	void RequestCollectionData()
	{
		APICollectionAllReq sendData = new APICollectionAllReq();
		NetworkProcesser.SendProcess("collection_all/", sendData, ResponsCollectionAll, false);
	}
	
	void ResponsCollectionAll(WWW respons)
	{
		APICollectionAllRes recvData = NetworkProcesser.RecvProcess<APICollectionAllRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			// Only the owned-unit collection is cleared here; CollectionManager entries are added
			// without a prior clear.
			Singleton<UserInfoManager>.Instance.ClearUnitCollection();
			// The whole response is read from field[0], and each of its three lists is skipped
			// when null.
			if(recvData.field[0].collection != null)
			{
				for(int i = 0; i < recvData.field[0].collection.Count; i ++)
				{
					// unit_ids is a comma-separated list, so "1,5,9" becomes [1, 5, 9]. int.Parse
					// throws on an empty or non-numeric piece, which would stop this handler
					// before the step advances.
					string[] unitIdsStr = recvData.field[0].collection[i].unit_ids.Split(","[0]);
					List<int> unitIds = new List<int>();
					for(int j = 0; j < unitIdsStr.Length; j ++)
					{
						unitIds.Add(int.Parse(unitIdsStr[j]));
					}
					Singleton<CollectionManager>.Instance.AddCollection(recvData.field[0].collection[i].id, recvData.field[0].collection[i].title, recvData.field[0].collection[i].image_url, unitIds, recvData.field[0].collection[i].reward_id, recvData.field[0].collection[i].reward_type, recvData.field[0].collection[i].reward_count);
				}
			}
			
			if(recvData.field[0].reward_result != null)
			{
				for(int i = 0; i < recvData.field[0].reward_result.Count; i ++)
				{
					// Only results whose reward flag equals 1 mark that collection's reward as
					// received.
					if(recvData.field[0].reward_result[i].reward == 1)
					{
						Singleton<CollectionManager>.Instance.RecvReward(recvData.field[0].reward_result[i].collection_id);
					}
				}
			}
			
			if(recvData.field[0].unit_list != null)
			{
				for(int i = 0; i < recvData.field[0].unit_list.Count; i ++)
				{
					Singleton<UserInfoManager>.Instance.AddUnitCollection(recvData.field[0].unit_list[i].unit_id);
				}
			}
			step_++;
			NowStepProc();
		}
	}

	void RequestMyItem()
	{
		APIPlayerItemAllReq sendData = new APIPlayerItemAllReq();
		NetworkProcesser.SendProcess("player_item_all/", sendData, ResponsPlayerItemAll, false);
	}
	
	void ResponsPlayerItemAll(WWW respons)
	{
		APIPlayerItemAllRes recvData = NetworkProcesser.RecvProcess<APIPlayerItemAllRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			for(int i = 0; i < recvData.field.Count; i ++)
			{
				// The server item_id is cast straight to SkillItemIndex, so ids must line up with
				// that enum.
				Singleton<UserInfoManager>.Instance.SetItemsUser((Define.SkillItemIndex)recvData.field[i].item_id, recvData.field[i].count);
			}
			step_++;
			NowStepProc();
		}
	}

	void RequestMyFriend()
	{
		APIFriendAllReq sendData = new APIFriendAllReq();
		NetworkProcesser.SendProcess("friend_all/", sendData, ResponsFriendAll, false);
	}
	
	void ResponsFriendAll(WWW respons)
	{
		APIFriendAllRes recvData = NetworkProcesser.RecvProcess<APIFriendAllRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			List<FriendInfo> friendList = new List<FriendInfo>();
			for(int i = 0; i < recvData.field.Count; i ++)
			{
				FriendInfo info = new FriendInfo();

				info.friendId_ = recvData.field[i].player_id;
				info.facebookId_ = recvData.field[i].fb_id;
				info.level_ = recvData.field[i].level;
				info.nickname_ = recvData.field[i].nick;
				info.stageId_ = recvData.field[i].stage_id;
				info.profileUnitId_ = recvData.field[i].profile_unit_id;
				info.playerType_ = (Define.PlayerType)recvData.field[i].player_type;
				info.helpRemainSec_ = recvData.field[i].help_remaining_time;
				info.pvpRemainSec_ = recvData.field[i].pvp_remaining_time;

				friendList.Add(info);
			}

			// Only entries of type PLAYER count toward the friend analytics, so other friend types
			// do not raise the reported count.
			int friendCount = 0;
			for (int i = 0; i < friendList.Count; i++) {
				if (friendList [i].playerType_ == Define.PlayerType.PLAYER) {
					friendCount++;
				}
			}
			// The analytics call runs before the friend list is stored. It depends only on the
			// count.
			FriendCountLog (friendCount);

			Singleton<UserInfoManager>.Instance.SetFriendList(friendList);
			step_++;
			NowStepProc();
		}
	}

	void RequestStageState()
	{
		APIStageStateAllReq sendData = new APIStageStateAllReq();
		NetworkProcesser.SendProcess("stage_state_all/", sendData, ResponseStageStateAll, false);
	}

	void ResponseStageStateAll(WWW respons)
	{
		APIStageStateAllRes recvData = NetworkProcesser.RecvProcess<APIStageStateAllRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			for(int i = 0; i < recvData.field.Count; i ++)
			{
				// The numeric state is cast to StageStateMaster.State. Stage entries are added
				// alongside whatever the master already holds since Init.
				StageStateMaster.AddStageInfo(recvData.field[i].stage_id, recvData.field[i].difficulty, recvData.field[i].place_name, (StageStateMaster.State)recvData.field[i].state);
			}

			step_++;
			NowStepProc();
		}
	}

	void RequestTreasureMasterData()
	{
		APITreasureAllReq sendData = new APITreasureAllReq();
		NetworkProcesser.SendProcess("treasure_all/", sendData, ResponseTeasureAll, false);
	}

	void ResponseTeasureAll(WWW respons)
	{
		APITreasureAllRes recvData = NetworkProcesser.RecvProcess<APITreasureAllRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			// Big and small treasures both come from the first record. Each big treasure links to
			// three small treasures by id through smallTreasureId_ slots 0 to 2.
			for(int i = 0; i < recvData.field [0].big_treasures.Count; i++) {
				TreasureMaster.TreasureInfo info = new TreasureMaster.TreasureInfo();

				info.id_ = recvData.field[0].big_treasures[i].id;
				info.area_ = recvData.field[0].big_treasures[i].area;
				info.name_ = recvData.field[0].big_treasures[i].name;
				info.smallTreasureId_[0] = recvData.field[0].big_treasures[i].small_treasure_1;
				info.smallTreasureId_[1] = recvData.field[0].big_treasures[i].small_treasure_2;
				info.smallTreasureId_[2] = recvData.field[0].big_treasures[i].small_treasure_3;
				info.func_ = (Define.TreasureFuncType)recvData.field[0].big_treasures[i].func;
				info.difficulty_ = (Define.BattleDifficulty)recvData.field[0].big_treasures[i].difficulty;
				info.value_ = recvData.field[0].big_treasures[i].value;
				info.desc_ = recvData.field[0].big_treasures[i].desc;

				TreasureMaster.AddTreasureMaster(info);
			}

			for(int i = 0; i < recvData.field[0].small_treasures.Count; i++) {
				var smallInfo = new TreasureMaster.SmallTreasureInfo();

				smallInfo.id_ = recvData.field[0].small_treasures[i].id;
				smallInfo.name_ = recvData.field[0].small_treasures[i].name;

				TreasureMaster.AddSmallTreasure(smallInfo);
			}
			step_++;
			NowStepProc();
		}
	}

	void RequestMyTreasure()
	{
		APIPlayerTreasureAllReq sendData = new APIPlayerTreasureAllReq();
		NetworkProcesser.SendProcess("player_treasure_all/", sendData, ResponseMyTreasure, false);
	}

	void ResponseMyTreasure(WWW respons)
	{
		APIPlayerTreasureAllRes recvData = NetworkProcesser.RecvProcess<APIPlayerTreasureAllRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			// Only small treasures with a count above zero are recorded as owned. The list is
			// cleared first so it matches this response.
			Singleton<UserInfoManager>.Instance.ClearTreasure();

			for(int i = 0; i < recvData.field.Count; i ++)
			{
				if(recvData.field[i].count > 0)
				{
					Singleton<UserInfoManager>.Instance.AddTreasure(recvData.field[i].small_treasure);
				}
			}
			step_++;
			NowStepProc();
		}
	}

	void RequestTreasurePosition()
	{
		APITeasureFindPositionReq sendData = new APITeasureFindPositionReq();
		NetworkProcesser.SendProcess("treasure_find_position/", sendData, ResponseTreasurePosition, false);
	}

	void ResponseTreasurePosition(WWW respons)
	{
		APITeasureFindPositionRes recvData = NetworkProcesser.RecvProcess<APITeasureFindPositionRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{

			for(int i = 0; i < recvData.field.Count; i++) {
				// Each record ties a treasure id to the stage and difficulty where it can be
				// found.
				TreasureMaster.AddTreasurePosition(recvData.field [i].treasure_id, recvData.field [i].difficulty, recvData.field [i].stage_id);
			}
			step_++;
			NowStepProc();
		}
	}

	void RequestNoticeData()
	{
		APINoticeAllReq sendData = new APINoticeAllReq();
		NetworkProcesser.SendProcess("notice_all/", sendData, ResponseNoticeAll, false);
	}

	void ResponseNoticeAll(WWW respons)
	{
		APINoticeAllRes recvData = NetworkProcesser.RecvProcess<APINoticeAllRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			for(int i = 0; i < recvData.field.Count; i++) {
				Singleton<NoticeManager>.Instance.AddNotice(recvData.field [i].id, recvData.field [i].image_url, recvData.field [i].content_url);
			}

			// This step does not advance here. It continues only when the notice image download
			// reports back to NoticeDownloadCallback.
			Singleton<NoticeManager>.Instance.ImageDownload(NoticeDownloadCallback);
		}
	}

	void NoticeDownloadCallback(string eventMsg)
	{
		// "Complete" moves to the next step. "Error" shows a retry dialog whose action is
		// NowStepProc, and because step_ was not advanced that retry sends the notice request
		// again. Any other message is ignored.
		if(eventMsg == "Complete")
		{
			step_++;
			NowStepProc();
		}
		else if(eventMsg == "Error")
		{
			NetworkErrorDlg errDlg = Singleton<DialogManager>.Instance.AddDialog<NetworkErrorDlg>("NetworkErrorDlg");
			errDlg.SetRetryInfo(NowStepProc, "APINoticeAll");
		}
	}

	void RequestAssetbundleList()
	{
		// This is the last request step. It resets every piece of bundle state, so the network
		// error retry in OnLoadAssetBundleProcess can call it to rebuild the download list from a
		// fresh server response.
		stepLabel_.text = "リソースをダウンロードしてるゾ";
		AssetBundleManager.ClearBundleInfo();
		// Registers three texture folders with save names before any bundle info is added.
		AssetBundleManager.AddFileSaveTexturePath("Assets/ABResource/_Resources/AB/Texture/UnitBody", "UnitBody");
		AssetBundleManager.AddFileSaveTexturePath("Assets/ABResource/_Resources/AB/Texture/UnitPhotos", "UnitPhotos");
		AssetBundleManager.AddFileSaveTexturePath("Assets/ABResource/_Resources/AB/Texture/LeaderSkill/Icon", "LeaderSkill");
		bundleInfoList_.Clear();
		abCompleteLoadCount_ = 0;

		APIAssetbundleAllReq sendData = new APIAssetbundleAllReq();
		NetworkProcesser.SendProcess("assetbundle_all/", sendData, ResponseAssetbundleAll, false);
	}

	void ResponseAssetbundleAll(WWW respons)
	{
		APIAssetbundleAllRes recvData = NetworkProcesser.RecvProcess<APIAssetbundleAllRes>(respons);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			for(int i = 0; i < recvData.field.Count; i ++)
			{
				BundleInfo info = new BundleInfo();
				info.path_ = recvData.field[i].path;
				info.version_ = recvData.field[i].version;
				// Every bundle is registered with its version, but only those that IsLoadedCacahe
				// reports as not cached for that version are queued. The path gets the ".unity3d"
				// suffix both here and when downloading.
				AssetBundleManager.AddBundleInfo(info.path_+".unity3d", info.version_);

				if (!AssetBundleManager.IsLoadedCacahe(info.path_+".unity3d", info.version_)) {
					bundleInfoList_.Add(info);
				}
			}

			if(bundleInfoList_.Count > 0)
			{
				CLog.Log("LoadAssetBundle Start - total count : "+ abTotalCount_, CLog.LEVEL.NORMAL);
				CLog.Log("Caching.spaceFree : " + Caching.spaceFree, CLog.LEVEL.NORMAL);
				// The total is fixed from the queue size before the first download starts, because
				// the completion check compares against it.
				abTotalCount_ = bundleInfoList_.Count;
				LoadAssetBundle();
			}
			else
			{
				// With nothing to download, the bar jumps straight to full and the chain goes on
				// to the world map prefabs.
				entryProgress_.value = 1.0f;
				stepLabel_.text = "リソースを読み込んでるゾ";

				LoadWorldMapPath();
			}
		}
	}

	// ALL 요청 완료후 FIRST 부터 순서대로 AssetBunlde을 다운받음
	// 한번에 요청하면 기기 성능에 따라 에러날수 있기때문에 순차적으로 받아옴
	void LoadAssetBundle()
	{
		// Downloads exactly one bundle, the one at index abCompleteLoadCount_. The next bundle
		// starts only from the finish callback, so downloads never overlap.
		CLog.Log("Count : "+abCompleteLoadCount_+
		         ", AssetBundle Load : " + bundleInfoList_[abCompleteLoadCount_].path_ + ".unity3d", CLog.LEVEL.NORMAL);
		
		AssetBundleManager.Download(bundleInfoList_[abCompleteLoadCount_].path_ + ".unity3d",
		                            bundleInfoList_[abCompleteLoadCount_].version_, OnLoadAssetBundleProcess);
	}
	
	/// <summary>
	/// Called by AssetBundleManager while a download is in progress. Only a non-null error or a
	/// finished flag changes state; plain progress updates do nothing here.
	/// </summary>
	void OnLoadAssetBundleProcess(string url, bool finished, float progress, string error)
	{
		// 에러 발생시 
		if(error != null)
		{
			CLog.Log("Load AssetBundle Error - url : "+ url + " , error : "+error, CLog.LEVEL.ERROR);
			NetworkErrorDlg errDlg = Singleton<DialogManager>.Instance.AddDialog<NetworkErrorDlg>("NetworkErrorDlg");
			// Retry restarts the whole bundle step through RequestAssetbundleList, which zeroes
			// the counter and requests the list again, rather than resuming at the failed bundle.
			errDlg.SetRetryInfo(RequestAssetbundleList, "AssetbundleDownload", true);
			return;
		}
		
		if(finished)
		{
			CLog.Log("AssetBundle Load Complete : "+url, CLog.LEVEL.NORMAL);
			// Counting the finished bundle moves the index to the next one. With 4 bundles, the
			// fourth finish makes the count 4, which ends the loop.
			abCompleteLoadCount_ ++;
			
			if(abCompleteLoadCount_ >= abTotalCount_)
			{
				// Forces a collection once every download is done, before the world path prefabs
				// are loaded.
				System.GC.Collect();

				stepLabel_.text = "リソースを読み込んでるゾ";
				LoadWorldMapPath();
			}
			else
			{
				LoadAssetBundle();
			}
			
			// This runs after the next download is started or the final load begins, and uses the
			// updated count. Three of four finished gives 0.5 + 0.75*0.5 = 0.875, and the label
			// shows "( 3/4 )".
			entryProgress_.value = 0.5f + ((float)abCompleteLoadCount_ / (float)abTotalCount_) * 0.5f;
			stepLabel_.text = "リソースをダウンロードしてるゾ ( "+abCompleteLoadCount_ + "/" + abTotalCount_ +" ) ";
		}
	}

	void LoadWorldMapPath()
	{
		List<string> loadPath = new List<string>();

		// Builds one prefab path per map area up to lastMapArea_ from the shared constants. A
		// value of 3 gives world1 to world3, and 0 gives an empty list.
		for(int i = 0; i < ScCommValuse.lastMapArea_; i ++)
		{
			loadPath.Add("Assets/ABResource/_Resources/AB/Prefab/WorldPath/world"+(i+1)+".prefab.unity3d");
		}

		AssetBundleManager.LoadSingleAssetbundle(loadPath, LoadWorldPathComplete);
	}

	/// <summary>
	/// Any error string other than empty is logged and the chain stops here, so the start button is
	/// never readied.
	/// </summary>
	void LoadWorldPathComplete(Dictionary<string, UnityEngine.Object> output, string error)
	{
		if(error != string.Empty)
		{
			CLog.Log("LoadUnitPhotoResource Fail - Error : "+error, CLog.LEVEL.ERROR);
			return;
		}

		// The prefabs are passed to StageStateMaster in the order the dictionary enumerates its
		// keys.
		List<string> loadPath = new List<string>(output.Keys);
		GameObject[] goArray = new GameObject[loadPath.Count];
		for(int i = 0; i < loadPath.Count; i++) {
			goArray[i] = output[loadPath[i]] as GameObject;
		}
		StageStateMaster.SetMapPath(goArray);

		// Pending purchase recovery runs only after all resources are loaded, and it always ends
		// in ReadyToPlay.
		CheckNotCompetedPurchase();
	}

	/// <summary>
	/// Reads the pending list that PurchaseManager built during the seal product step at the start
	/// of the chain.
	/// </summary>
	void CheckNotCompetedPurchase()
	{
		// 완료하지 못한 구매내역이 있다면...
		if(Singleton<PurchaseManager>.Instance.GetNotCompetedPurchaseInfo().Count > 0)
		{
			CLog.Log("NotCompetedPurchase Count : "+Singleton<PurchaseManager>.Instance.GetNotCompetedPurchaseInfo().Count, CLog.LEVEL.NORMAL);
			RequestBuyNotCompetedPurchase();
		}
		else
		{
			// 구매 내역이 없을시에는 전부 로딩했으므로 타이틀로 이동
			ReadyToPlay();
		}
	}

	/// <summary>
	/// Sends only the first pending purchase with its order info and signature. The rest are
	/// handled one at a time through CompletePurchaseCallback.
	/// </summary>
	void RequestBuyNotCompetedPurchase()
	{
		List<NotCompetedPurchaseItemInfo> notCompetedPurchaseItem = Singleton<PurchaseManager>.Instance.GetNotCompetedPurchaseInfo();
		APIBuySealReq sendData = new APIBuySealReq();
		sendData.product_id = notCompetedPurchaseItem[0].id_;
		sendData.order_info = notCompetedPurchaseItem[0].orderInfo_;
		sendData.signature = notCompetedPurchaseItem[0].signature_;
		NetworkProcesser.SendProcess("buy_seal/", sendData, ResponseBuySeal, true);
	}

	void ResponseBuySeal(WWW respons)
	{
		List<NotCompetedPurchaseItemInfo> notCompetedPurchaseItem = Singleton<PurchaseManager>.Instance.GetNotCompetedPurchaseInfo();
		// The two receipt error codes are passed to RecvProcess along with true, and the branch
		// below then handles them here.
		APIBuySealRes recvData = NetworkProcesser.RecvProcess<APIBuySealRes>(respons, new ResponseCode[] {ResponseCode.INVALID_RECEIPT, ResponseCode.DUPLICATE_RECEIPT}, true);
		if(recvData.result == (int)ResponseCode.SUCCESS)
		{
			// On success the paid and free seal balances from the server replace the local values
			// before the purchase is marked complete.
			Singleton<UserInfoManager>.Instance.Seal = recvData.field[0].android_seal;
			Singleton<UserInfoManager>.Instance.FreeSeal = recvData.field[0].android_seal_free;
			Singleton<PurchaseManager>.Instance.CompletePurchase(notCompetedPurchaseItem[0].id_, CompletePurchaseCallback);
		}
		else if(recvData.result == (int)ResponseCode.INVALID_RECEIPT || recvData.result == (int)ResponseCode.DUPLICATE_RECEIPT)
		{
			CLog.Log("EntryScene - ResponseBuySeal Error", CLog.LEVEL.ERROR);
			// 구매정보를 리셋처리
			Singleton<PurchaseManager>.Instance.ForceCompleteAllPurchase();
			ReadyToPlay();
		}
	}

	/// <summary>
	/// An empty string means the first pending purchase was completed. That repeats the request
	/// cycle until the pending list is empty. Any error ends recovery and goes straight to
	/// ReadyToPlay.
	/// </summary>
	void CompletePurchaseCallback(string error)
	{
		if(error != string.Empty)
		{
			CLog.Log("EntryScene - CompletePurchaseCallback Error : "+error, CLog.LEVEL.ERROR);

			ReadyToPlay();
		}
		else
		{
			List<NotCompetedPurchaseItemInfo> notCompetedPurchaseItem = Singleton<PurchaseManager>.Instance.GetNotCompetedPurchaseInfo();
			if(notCompetedPurchaseItem.Count > 0)
			{
				RequestBuyNotCompetedPurchase();
			}
			else
			{
				// 구매 내역이 없을시에는 전부 로딩했으므로 타이틀로 이동
				ReadyToPlay();
			}
		}
	}
	
	/// <summary>
	/// The final point of every successful path. It updates the label and hands control to the
	/// start button; the scene change happens only after SendGainCoin.
	/// </summary>
	void ReadyToPlay()
	{
		stepLabel_.text = "リソースの読み込みが終わったゾ";
		startButtonController.Ready ();

	}

	/// <summary>
	/// Turns off the start button's 2D collider and coin collection first, so the coin count sent
	/// below cannot change and the button cannot send twice. Requires miniGame to have been created
	/// by the first response.
	/// </summary>
	public void SendGainCoin() {
		startButtonController.collider2D.enabled = false;
		miniGame.GetComponent<LoadingGameController> ().enableGetCoins = false;
		APIGainMinigameCoinReq sendData = new APIGainMinigameCoinReq();
		sendData.coin = miniGame.GetComponent<LoadingGameController> ().num_coins;
		NetworkProcesser.SendProcess("gain_minigame_coin/", sendData, ResponseGainMinigameCoin, true);
	}

	void ResponseGainMinigameCoin(WWW respons) {
		APIGainMinigameCoinRes recvData = NetworkProcesser.RecvProcess<APIGainMinigameCoinRes>(respons);
		if (recvData.result == (int)ResponseCode.SUCCESS)
		{
			// The balance is updated only when the first reward's type is "COIN", compared
			// case-insensitively through ToUpper. The next scene loads on any successful result.
			if (recvData.field [0].reward [0].reward_type.ToUpper() == "COIN") {
				Singleton<UserInfoManager>.Instance.FreeCoin = recvData.field [0].reward [0].coin_free;
			}

			MoveNextScene();
		}
	}

	void MoveNextScene()
	{
		Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.NOTICE_SCENE);
	}

	/// <summary>
	/// Reports a friend milestone bucket only when the count exceeds the value stored under
	/// "frlog_friend_count". Counts map to the largest bucket reached out of 14, 7, 5, 3 and 2. For
	/// example, 6 friends with 3 stored sends bucket 5 and stores 5. A count below 2 sends nothing,
	/// and the stored key holds the last bucket sent rather than the raw count.
	/// </summary>
	void FriendCountLog(int count) {
		int playerPrefFriendCount = PlayerPrefs.GetInt ("frlog_friend_count");
		int sendFirenedCount = 0;

		if (count > playerPrefFriendCount) {
			if (count >= 14) {
				sendFirenedCount = 14;
			} else if (count >= 7) {
				sendFirenedCount = 7;
			} else if (count >= 5) {
				sendFirenedCount = 5;
			} else if (count >= 3) {
				sendFirenedCount = 3;
			} else if (count >= 2) {
				sendFirenedCount = 2;
			} 

			if (sendFirenedCount > 0) {
				CLog.Log ("FiveRocksUnity.FiveRocks : friendregist_" + sendFirenedCount, CLog.LEVEL.NORMAL);
				FiveRocksUnity.FiveRocks.TrackEvent("friendregist", "friendcount" + sendFirenedCount);
				PlayerPrefs.SetInt ("frlog_friend_count", sendFirenedCount);
			}
		} 
	}

	/// <summary>
	/// Path and version of one bundle queued for download. The path is kept without the ".unity3d"
	/// suffix, which is appended wherever it is used.
	/// </summary>
	private class BundleInfo
	{
		public int version_;
		public string path_;
	}
}
