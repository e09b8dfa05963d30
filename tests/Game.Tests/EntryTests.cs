/*
 * Drives the entry scene from a fresh or restarted app and checks the results against the server's
 * JSON data file. The checks cover the master tables and player data that were loaded, bundle
 * caching and re-fetch by version, a held purchase, an interrupted battle, mini-game coins, and an
 * error answer that halts the request chain. Most tests begin with Host.PlayTo or Host.Fresh,
 * which reset the engine, files and server. Restart keeps saved files, so a second start shows
 * what the first one left behind. RunTo advances frames with the player tapping until the scene
 * index matches.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The entry scene as EntryMain runs it: its 27 steps, the bundles, the interrupted-battle report, the mini-game.</summary>
public class EntryTests
{
	/// <summary>The server stand-in's data file, to compare what the game loaded with what the server holds.</summary>
	internal static JObject Data()
	{
		// The file is parsed again on each call; the tests index into its master and player
		// objects.
		return JObject.Parse(File.ReadAllText(Path.Combine(GameServer.Server.DataFolder, "server.json")));
	}

	/// <summary>The app killed and started again: objects gone, saved files kept, the player logging in again.</summary>
	internal static void Restart()
	{
		EngineHost.Reset();
		// Set between Reset and LoadFirstScene so the flag is in place when the entry steps begin.
		Singleton<GlobalSceneDataManager>.Instance.bLogout_ = true;
		EngineHost.LoadFirstScene();
	}

	static bool RunTo(Define.SceneIndex scene)
	{
		// Uses Host.Play rather than PlayTo, so no Fresh reset runs and the state saved before a
		// Restart is kept. It returns false if the default 3000-frame limit passes first.
		return Host.Play(() => Application.loadedLevel == (int)scene);
	}

	[Fact]
	public void StepsFillTheMastersAndThePlayerFromTheServersData()
	{
		Host.PlayTo(Define.SceneIndex.NOTICE_SCENE);
		JObject master = (JObject)Data()["master"];
		JObject player = (JObject)Data()["player"];

		// sc_comm_value is an array; its first element holds the common values compared with
		// ScCommValuse's statics.
		JToken comm = master["sc_comm_value"][0];
		Assert.Equal((int)comm["last_stage"], ScCommValuse.lastStage_);
		Assert.Equal((int)comm["max_unit_count"], ScCommValuse.maxLimitUnitCount);
		// Both sides are sorted, so only the set of unit ids matters, not the order the server
		// listed them in.
		Assert.Equal(master["unit_all"].Select(u => (int)u["unit_id"]).OrderBy(i => i), Singleton<UnitInfoManager>.Instance.GetUnitIdList().OrderBy(i => i));
		// Not sorted: the experience table must match in the server's order, total by total.
		Assert.Equal(master["player_exp_all"].Select(e => (int)e["total"]), Singleton<UserInfoManager>.Instance.GetUserExpTable());
		foreach (JToken item in master["item_all"])
		{
			Assert.Equal((string)item["name"], SkillItemMaster.SkillInfoList[(int)item["item_id"]].name_);
		}
		foreach (JToken skill in master["unit_leader_skill_all"])
		{
			Assert.Equal((string)skill["name"], LeaderSkillMaster.GetLeaderSkillInfo((int)skill["id"]).name_);
		}
		foreach (JToken stage in master["stage_state_all"])
		{
			Assert.Equal((string)stage["place_name"], StageStateMaster.GetStagePlaceName((int)stage["stage_id"], (int)stage["difficulty"]));
			// Both sides are cast to int so the enum from GetStageState compares with the raw
			// number in the data.
			Assert.Equal((int)stage["state"], (int)StageStateMaster.GetStageState((int)stage["stage_id"], (int)stage["difficulty"]));
		}
		foreach (JToken set in master["collection"])
		{
			CollectionManager.Collection loaded = Singleton<CollectionManager>.Instance.GetCollection((int)set["id"]);
			// unit_ids is a comma-separated string; for example "1001,1003" becomes 1001, 1003 and
			// must equal unitList_ in that order.
			Assert.Equal(((string)set["unit_ids"]).Split(',').Select(int.Parse), loaded.unitList_);
		}

		foreach (JToken unit in player["units"])
		{
			// Inventory units are looked up by the long id, and each must carry the unit_id the
			// server lists.
			Assert.Equal((int)unit["unit_id"], Singleton<UserInfoManager>.Instance.GetMyInventoryUnit((long)unit["id"]).UnitId);
		}
		foreach (JToken item in player["items"])
		{
			// The item id is cast through int to SkillItemIndex to query the held count.
			Assert.Equal((int)item["count"], Singleton<UserInfoManager>.Instance.GetItemCount((Define.SkillItemIndex)(int)item["item_id"]));
		}
		// Friends are plain id strings in the data, compared in order with each loaded friendId_.
		Assert.Equal(player["friends"].Select(f => (string)f), Singleton<UserInfoManager>.Instance.GetFriendList().Select(f => f.friendId_));
	}

	[Fact]
	public void ListedBundlesAreLoadedAndOnlyAChangedOneIsFetchedAgain()
	{
		Host.PlayTo(Define.SceneIndex.NOTICE_SCENE);

		// Every listed bundle must be cached under its path plus ".unity3d" at the listed version;
		// the path is the failure message.
		foreach (JToken bundle in Data()["master"]["assetbundle_all"])
		{
			Assert.True(AssetBundleManager.IsLoadedCacahe((string)bundle["path"] + ".unity3d", (int)bundle["version"]), (string)bundle["path"]);
		}
		GameObject[] worlds = StageStateMaster.GetMapPath();
		// last_map_area gives how many world paths GetMapPath returns, named in order; with 3
		// areas they are world1, world2, world3.
		Assert.Equal((int)Data()["master"]["sc_comm_value"][0]["last_map_area"], worlds.Length);
		for (int i = 0; i < worlds.Length; i++)
		{
			Assert.Equal("world" + (i + 1), worlds[i].GetComponent<iTweenPath>().pathName);
		}

		string stage = "Assets/ABResource/_Resources/AB/Prefab/Etc/Stage.prefab";
		// Raising one bundle's version on the server makes it the only stale cache entry.
		Host.Server.SetBundleVersion(stage, 2);
		// Counted before the restart so that Skip(served) yields only the bundles fetched by the
		// new start.
		int served = Host.Server.BundlesServed.Length;
		Restart();
		Assert.True(RunTo(Define.SceneIndex.NOTICE_SCENE));
		// Exactly one fetch is expected, under the android/ prefix; every other bundle comes from
		// the cache.
		Assert.Equal(new[] { "android/" + stage + ".unity3d" }, Host.Server.BundlesServed.Skip(served));
		Assert.True(AssetBundleManager.IsLoadedCacahe(stage + ".unity3d", 2));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void HeldPaidPurchaseIsSentAtEntryAndConsumed(bool accepted)
	{
		// Fresh is used without LoadFirstScene so the purchase can be held before the entry steps
		// start.
		Host.Fresh();
		Host.Server.AcceptReceipts = accepted;
		GooglePurchase held = new GooglePurchase();
		held.productId = "seal_100";
		held.originalJson = "{\"orderId\":\"T-2\",\"productId\":\"seal_100\"}";
		held.signature = "signed";
		// Held before the first scene loads, so the entry steps find it as an unfinished paid
		// purchase.
		GoogleIAB.TestHoldPaidPurchase(held);
		EngineHost.LoadFirstScene();

		Assert.True(RunTo(Define.SceneIndex.NOTICE_SCENE));
		// Whether the server accepted or refused the receipt, no unfinished purchase remains after
		// entry.
		Assert.Empty(Singleton<PurchaseManager>.Instance.GetNotCompetedPurchaseInfo());
		// A refused receipt is consumed all the same: the next start does not send it again.
		Host.Server.AcceptReceipts = true;
		Restart();
		Assert.True(RunTo(Define.SceneIndex.NOTICE_SCENE));
		// Seals rise by 100 only when the receipt was accepted; when it was refused they equal the
		// file's android_seal, so the second start credited nothing either.
		Assert.Equal((int)Data()["player"]["android_seal"] + (accepted ? 100 : 0), Singleton<UserInfoManager>.Instance.Seal);
	}

	/// <summary>Starts a battle log the way a battle start does, uses an item or not, then the app is killed mid-battle.</summary>
	static void SaveInterruptedBattle(bool useItem)
	{
		BattleDataController battles = Singleton<BattleDataController>.Instance;
		// A STAGE battle with a token, started the way a battle start does, leaves the log that
		// the next start reports.
		battles.CreateBattleSettingData(Define.BattleType.STAGE).SetBattleToken("interrupted");
		battles.UpdateDataForGameStart();
		if (useItem)
		{
			battles.GetCurrentBattleLog().UseItem(Define.SkillItemIndex.METEO);
		}
		// Frames run before Restart, which drops objects but keeps saved files.
		EngineHost.RunFrames(40);
		Restart();
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void InterruptedBattleWithUsedItemsIsReportedOnce(bool useItem)
	{
		Host.Fresh();
		SaveInterruptedBattle(useItem);
		// The data file's METEO count; the expected count is one less only when the item was used,
		// so 3 would become 2.
		int meteo = (int)Data()["player"]["items"].First(i => (int)i["item_id"] == (int)Define.SkillItemIndex.METEO)["count"];
		int expected = useItem ? meteo - 1 : meteo;

		Assert.True(RunTo(Define.SceneIndex.NOTICE_SCENE));
		// force_disconnect comes before player_item_all, so the server's use of the item shows in the loaded count.
		Assert.Equal(expected, Singleton<UserInfoManager>.Instance.GetItemCount(Define.SkillItemIndex.METEO));
		// The log counts as complete exactly when it held a used item.
		Assert.Equal(useItem, Singleton<BattleDataController>.Instance.GetCurrentBattleLog().IsBattleComplete());

		// A second start must not report the battle again, so the count stays at expected instead
		// of dropping twice.
		Restart();
		Assert.True(RunTo(Define.SceneIndex.NOTICE_SCENE));
		Assert.Equal(expected, Singleton<UserInfoManager>.Instance.GetItemCount(Define.SkillItemIndex.METEO));
	}

	[Fact]
	public void CoinsCaughtInTheMiniGameAreBankedOnStart()
	{
		Host.PlayTo(Define.SceneIndex.ENTRY_SCENE);
		// minigame_coin is the count the server holds, and the game offers that many.
		int remain = (int)Data()["player"]["minigame_coin"];
		LoadingGameController game = null;
		// The coins run to the runner and are caught there, one by one, until the server's count is reached.
		Assert.True(EngineHost.RunUntil(() =>
		{
			// The controller is found once and then kept, so the scene is not searched again on
			// every frame.
			game = game ?? (LoadingGameController)UnityEngine.Object.FindObjectOfType(typeof(LoadingGameController));
			// The limit is 80 frames per coin; for example, 5 coins allow 400 frames.
			return game != null && game.num_coins == remain;
		}, remain * 80));
		// 300 more frames show that no coin beyond the server's count is caught.
		EngineHost.RunFrames(300);
		int caught = game.num_coins;
		Assert.Equal(remain, caught);
		int freeCoin = Singleton<UserInfoManager>.Instance.FreeCoin;

		Assert.True(Player.Tap("EntryMain/StartButton"));
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevel == (int)Define.SceneIndex.NOTICE_SCENE, 2000));
		// Leaving through the start button banks the caught coins into FreeCoin.
		Assert.Equal(freeCoin + caught, Singleton<UserInfoManager>.Instance.FreeCoin);

		Restart();
		Assert.True(RunTo(Define.SceneIndex.ENTRY_SCENE));
		Assert.True(EngineHost.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(LoadingGameController)) != null, 2000));
		// The next start offers only what is left: the server's count minus the banked coins,
		// which is 0 here since all were caught.
		Assert.Equal(remain - caught, ((LoadingGameController)UnityEngine.Object.FindObjectOfType(typeof(LoadingGameController))).maxCoins);
	}

	[Fact]
	public void StepAnsweredWithAnErrorStopsTheChainUntilRetried()
	{
		Host.PlayTo(Define.SceneIndex.ENTRY_SCENE);
		// The notice images are fetched between notice_all and assetbundle_all; nothing else is asked meanwhile.
		Assert.True(EngineHost.RunUntil(() => Singleton<NoticeManager>.Instance.GetNoticeCount() > 0, 2000));
		// From here every answer is this base64 body: encoded JSON with result 11 and an empty
		// field list.
		Host.Server.RawBody = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("{\"result\":11,\"result_message\":\"\",\"field\":[]}"));

		Assert.True(EngineHost.RunUntil(() => Singleton<DialogManager>.Instance.GetDialog("NetworkErrorDlg") != null, 2000));
		EngineHost.RunFrames(200);
		// After 200 more frames exactly one request is still pending, and the start button stays
		// disabled, so the chain is stopped.
		Assert.Equal(1, NetworkProcesser.GetSendInfoCount());
		Assert.False(GameObject.Find("StartButton").GetComponent<UIButton>().isEnabled);

		// Cleared before Retry, so the resent request gets a normal answer.
		Host.Server.RawBody = null;
		Assert.True(Player.Press("NetworkErrorDlg", "BasePanel/Retry"));
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("StartButton").GetComponent<UIButton>().isEnabled, 2000));
		// Once the button is enabled, no requests remain queued, so the chain ran to its end.
		Assert.Equal(0, NetworkProcesser.GetSendInfoCount());
	}
}
