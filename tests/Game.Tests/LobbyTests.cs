/*
 * Drives the lobby scene as a player would: each test plays the game to the lobby, waits for the
 * lobby's start-up chain of server requests to finish, then sends OnClick or OnMouseUpAsButton
 * messages to named objects and steps engine frames until a scene, dialog or value appears. The
 * helpers fix the order the tests depend on. Lobby plays to the scene and waits for the chain. Tap
 * opens the menu when a button is hidden and waits for the target scene. Back returns and waits
 * until no request is pending. Dialogs are found by name through the dialog manager and read
 * through their CommentLabel child.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The lobby, its currency bar and world map, and the screens and dialogs its buttons open.</summary>
public class LobbyTests
{
	/// <summary>
	/// Returns the first active object of type T in the loaded scenes; the as cast yields null when
	/// the lookup finds none.
	/// </summary>
	static T Find<T>() where T : Component
	{
		return UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
	}

	/// <summary>
	/// Every test that starts here sees the new marks, friend list and helper list already filled
	/// from the server's answers, because WaitChain blocks until the chain is done.
	/// </summary>
	static LobbyMainPanel Lobby()
	{
		Host.PlayTo(Define.SceneIndex.LOBBY_SCENE);
		LobbyMainPanel lobby = Find<LobbyMainPanel>();
		WaitChain(lobby);
		return lobby;
	}

	// The friend requests are the chain's next to last answer; the event stages follow.
	static void WaitChain(LobbyMainPanel lobby)
	{
		// The friend mark turning on is the sign that the friend request answer has arrived; after
		// 600 frames the assert fails with the message.
		Assert.True(EngineHost.RunUntil(() => lobby.friendNewMark_.activeSelf, 600), "the lobby's chain did not end");
		// A predicate that is never true makes RunUntil simply run 60 frames, giving the event
		// stage answer that follows time to arrive; its false result is ignored.
		EngineHost.RunUntil(() => false, 60);
	}

	/// <summary>
	/// Works both for buttons shown on the lobby and for those inside the menu; after the scene
	/// loads, five more frames let the new screen's start-up code run before the test reads it.
	/// </summary>
	static void Tap(string name, Define.SceneIndex scene)
	{
		// The upgrade, collection and treasure buttons are in the menu that the menu button opens.
		if (GameObject.Find(name) == null)
		{
			GameObject.Find("LobbyMenuButton").SendMessage("OnClick");
		}
		GameObject.Find(name).SendMessage("OnClick");
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevel == (int)scene, 300), "did not reach " + scene);
		EngineHost.RunFrames(5);
	}

	/// <summary>The screen's back button, back to the lobby once its requests are answered.</summary>
	static LobbyMainPanel Back()
	{
		GameObject.Find("BackButton").SendMessage("OnClick");
		// Waits for both the scene index and the new lobby panel, since the level number can
		// change before the panel exists.
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevel == (int)Define.SceneIndex.LOBBY_SCENE && Find<LobbyMainPanel>() != null, 300), "did not return to the lobby");
		// One frame lets the freshly loaded lobby run before the pending-request count is read, so
		// the wait below covers the lobby's own chain.
		EngineHost.Frame();
		// Waiting for the send count to reach zero, unlike WaitChain's wait on the friend mark,
		// does not depend on that mark turning on; the panel returned belongs to the new scene.
		Assert.True(EngineHost.RunUntil(() => NetworkProcesser.GetSendInfoCount() == 0, 600), "the lobby's chain did not end");
		return Find<LobbyMainPanel>();
	}

	static string DialogText(string dialog)
	{
		GameObject dlg = Singleton<DialogManager>.Instance.GetDialog(dialog);
		// Returns null when the dialog is not open, so it can be polled inside RunUntil without
		// throwing, as the day-change test does.
		return dlg == null ? null : dlg.transform.FindChild("CommentLabel").GetComponent<UILabel>().text;
	}

	static bool WaitDialog(string dialog)
	{
		// Returns the outcome rather than asserting, so callers wrap it in Assert.True with their
		// own message.
		return EngineHost.RunUntil(() => Singleton<DialogManager>.Instance.GetDialog(dialog) != null, 300);
	}

	/// <summary>Taps the dialog's close button and waits until it is gone.</summary>
	static void Close(string dialog)
	{
		Player.Press(dialog, "Close");
		Assert.True(EngineHost.RunUntil(() => Singleton<DialogManager>.Instance.GetDialog(dialog) == null, 60), dialog + " stayed open");
	}

	[Fact]
	public void LobbyChainSetsTheNewMarksFromTheAnswersAndBuildsTheBarAndMap()
	{
		LobbyMainPanel lobby = Lobby();

		// This info object is kept and checked again after the gift box has been opened.
		NewInfo gifts = Singleton<NewMarkManager>.Instance.GetNewInfo(NewMarkManager.Kind.GIFT);
		Assert.True(gifts.IsContainId("1") && gifts.IsContainId("2"));
		Assert.True(lobby.giftButtnNewMark_.activeSelf);
		Assert.True(lobby.raidButton_.activeSelf);
		Assert.True(lobby.raidButtnNewMark_.activeSelf);
		Assert.NotEqual("0", lobby.raidCountLabel_.text);
		Assert.True(Singleton<NewMarkManager>.Instance.GetNewInfo(NewMarkManager.Kind.FRIEND).IsContainId("InviteP00003"));
		Assert.True(lobby.friendNewMark_.activeSelf);
		Assert.Contains(Singleton<UserInfoManager>.Instance.GetFriendList(), f => f.friendId_ == "P00002");
		Assert.NotEmpty(Singleton<UserInfoManager>.Instance.GetHelperList());

		// The persistent currency bar is rebuilt from the lobby's Property panel and polls the player's values.
		CoinDisplay coin = GameObject.Find("Anchors").GetComponentInChildren<CoinDisplay>();
		Assert.NotNull(coin);
		// The format writes grouped digits and at least one digit, e.g. 1234567 as "1,234,567" and
		// 0 as "0"; the bar's label must match exactly.
		Assert.Equal(string.Format("{0:###,###,###,###0}", Singleton<UserInfoManager>.Instance.TotalCoin), coin.transform.FindChild("Value").GetComponent<UILabel>().text);
		// The world map: one icon per stage up to the last one, the player's stage unlocked.
		Assert.True(EngineHost.RunUntil(() => Singleton<StagesMapManager>.Instance.GetNumStages() > 0, 100));
		// The map holds one child per stage up to lastStage_ and nothing else.
		Assert.Equal(ScCommValuse.lastStage_, Singleton<StagesMapManager>.Instance.transform.childCount);
		Assert.True(Singleton<StagesMapManager>.Instance.GetStageMap(1).GetComponent<StageIconController>().isUnLocked_);

		// Gifts once seen in the gift box are not new again when the lobby asks the same list.
		GameObject.Find("LobbyGiftBoxPopupButton").SendMessage("OnClick");
		// The mark goes off in the click itself, before any frame runs, while the gift list only
		// stops being new once the gift box's request is answered, hence the wait that follows.
		Assert.False(lobby.giftButtnNewMark_.activeSelf);
		Assert.True(EngineHost.RunUntil(() => !gifts.IsNew(), 300));
		// Leaving and returning makes the lobby ask for the gift list again; the mark staying off
		// shows the seen ids outlast the new answer.
		Tap("CollectionButton", Define.SceneIndex.COLLECTION_SCENE);
		Assert.False(Back().giftButtnNewMark_.activeSelf);
	}

	[Fact]
	public void BoosterIsBoughtOnceAndItsTimeCountsDown()
	{
		Lobby();
		GameObject.Find("LobbyBoosterShopButton").SendMessage("OnClick");
		Assert.True(WaitDialog("BoosterShopDlg"));
		GameObject dlg = Singleton<DialogManager>.Instance.GetDialog("BoosterShopDlg");
		BoosterItem item = dlg.GetComponentInChildren<BoosterItem>();
		// The price reads "X10" only once the shop's data has arrived; those 10 are the seals the
		// purchase must take.
		Assert.True(EngineHost.RunUntil(() => item.transform.FindChild("Price").GetComponent<UILabel>().text == "X10", 300));
		UILabel sec = dlg.transform.FindChild("Active/Sec").GetComponent<UILabel>();
		int seal = Singleton<UserInfoManager>.Instance.TotalSeal;

		item.transform.FindChild("BuyButton").gameObject.SendMessage("OnClick");
		Assert.True(WaitDialog("DefaultYesNo"));
		Player.Press("DefaultYesNo", "Yes");
		Assert.True(EngineHost.RunUntil(() => Singleton<UserInfoManager>.Instance.BoosterSec > 0, 300));
		Assert.Equal(seal - 10, Singleton<UserInfoManager>.Instance.TotalSeal);
		// With the collider off a real touch cannot reach the button; SendMessage calls OnClick
		// directly, so the later tap shows OnClick itself refuses a second purchase.
		Assert.False(item.transform.FindChild("BuyButton").collider2D.enabled);

		// While one runs, the buy button takes no tap and a second booster costs nothing.
		EngineHost.RunFrames(30);
		item.transform.FindChild("BuyButton").gameObject.SendMessage("OnClick");
		EngineHost.RunFrames(60);
		Assert.Null(Singleton<DialogManager>.Instance.GetDialog("DefaultYesNo"));
		Assert.Equal(seal - 10, Singleton<UserInfoManager>.Instance.TotalSeal);

		// 100 seconds later the label shows the time left; after the hour the booster ends and can be bought again.
		Singleton<UserInfoManager>.Instance.boosterTimeStamp_ = DateTime.Now.AddSeconds(-100);
		// With the stamp 100 seconds back, an hour's booster has 3500 seconds left, which is 58
		// minutes 20 seconds, so the label starts "00:58:".
		Assert.True(EngineHost.RunUntil(() => sec.text.StartsWith("00:58:"), 30), sec.text);
		// 3601 seconds back is one second past the hour, so the booster has run out: the label
		// turns to its unused text and BoosterSec reads 0.
		Singleton<UserInfoManager>.Instance.boosterTimeStamp_ = DateTime.Now.AddSeconds(-3601);
		Assert.True(EngineHost.RunUntil(() => sec.text == "未使用", 30), sec.text);
		Assert.Equal(0, Singleton<UserInfoManager>.Instance.BoosterSec);
		Assert.True(item.transform.FindChild("BuyButton").collider2D.enabled);
		Close("BoosterShopDlg");
	}

	[Fact]
	public void PromotionCodeGivesItsGiftOnceAndRefusedCodesTellWhy()
	{
		Lobby();
		// The gift count before any code is sent, compared at the end.
		int gifts = Singleton<NewMarkManager>.Instance.GetNewInfo(NewMarkManager.Kind.GIFT).List.Count;
		GameObject.Find("LobbyOptionPopupButton").SendMessage("OnClick");
		Assert.True(WaitDialog("OptionDlg"));
		OptionDlg option = Singleton<DialogManager>.Instance.GetDialog<OptionDlg>("OptionDlg");
		Player.Press("OptionDlg", "BaseMenu/SerialCode");
		PromotionCodePanel panel = option.GetComponentInChildren<PromotionCodePanel>();
		Assert.True(panel.gameObject.activeSelf);

		// Each pair is a code and the exact message the DefaultOk dialog must show; only the first
		// code gives a gift, and each of the others expects a different refusal.
		string[][] cases =
		{
			new[] { "HEL-LO1", "コードが正しく認証されたゾ。アイテムを送ったゾ。プレゼントを確認してみれば～" },
			new[] { "HELLO1", "このコードは既に使用済みだゾ" },
			new[] { "HELLO2", "既に使用済みのイベントコードです。" },
			new[] { "OLD1", "このコードは有効期限が切れてるゾ。残念…" },
			new[] { "NOSUCH", "コードが無効だゾ。シリアルコードを確認してね" },
		};
		foreach (string[] c in cases)
		{
			// The code is set straight into the input's value, with no typing, before Send is
			// pressed.
			panel.transform.FindChild("CodeInput").GetComponent<UIInput>().value = c[0];
			Player.Press("OptionDlg", "PromotionCode/Send");
			Assert.True(WaitDialog("DefaultOk"), c[0]);
			Assert.Equal(c[1], DialogText("DefaultOk"));
			Player.Press("DefaultOk", "Ok");
			// Waiting for the OK dialog to close keeps the next round's WaitDialog from finding
			// this one still open.
			Assert.True(EngineHost.RunUntil(() => Singleton<DialogManager>.Instance.GetDialog("DefaultOk") == null, 60));
		}

		// The one accepted code put one gift in the box, which the lobby's next chain marks new.
		Player.Press("OptionDlg", "Close");
		// Leaving and returning reruns the lobby's chain, which fetches the gift list; exactly one
		// entry more than before is expected.
		Tap("CollectionButton", Define.SceneIndex.COLLECTION_SCENE);
		Back();
		Assert.Equal(gifts + 1, Singleton<NewMarkManager>.Instance.GetNewInfo(NewMarkManager.Kind.GIFT).List.Count);
	}

	/// <summary>Closes the web page on top by its close button and gives its address.</summary>
	static string ClosePage()
	{
		// The page is held in a local so its Url can be returned after the close button is tapped;
		// one frame lets the close take effect before the next press.
		WebView page = Find<WebView>();
		page.transform.FindChild("CloseButton").gameObject.SendMessage("OnClick");
		EngineHost.Frame();
		return page.Url;
	}

	[Fact]
	public void OptionPagesOpenTheirPanelsWebPagesAndTransferDialogs()
	{
		Lobby();
		GameObject.Find("LobbyOptionPopupButton").SendMessage("OnClick");
		Assert.True(WaitDialog("OptionDlg"));
		Transform option = Singleton<DialogManager>.Instance.GetDialog("OptionDlg").transform;

		Player.Press("OptionDlg", "BaseMenu/SupportFaq");
		// Choosing a menu entry hides BaseMenu.
		Assert.False(option.FindChild("BaseMenu").gameObject.activeSelf);
		Player.Press("OptionDlg", "SupportFaq/Help");
		// The FAQ page is found at once, unlike the inquiry form, which waits for a server answer.
		Assert.EndsWith("/app/faq/", ClosePage());
		// The inquiry form opens once the server has given the player's support id, written into its address.
		Player.Press("OptionDlg", "SupportFaq/Inquiry");
		Assert.True(EngineHost.RunUntil(() => Find<WebView>() != null, 300));
		// The form's address carries the support id "1000-2000-3000-4000", the same id the
		// migration dialog shows further down.
		Assert.EndsWith("/inquiry_form.aspx?id=1000-2000-3000-4000", ClosePage());
		Player.Press("OptionDlg", "SupportFaq/Back");
		Player.Press("OptionDlg", "BaseMenu/Terms");
		Player.Press("OptionDlg", "Terms/TermsView");
		Assert.EndsWith("/mobile_agreement.aspx", ClosePage());
		Player.Press("OptionDlg", "Terms/PrivacyPolicy");
		Assert.EndsWith("/privacypolicy.aspx", ClosePage());

		// The currency report shows the paid and free amounts that the lobby's button gave the dialog.
		Player.Press("OptionDlg", "Terms/CurrencyReport");
		// The free amount must show the player's FreeCoin followed by the suffix written here.
		Assert.Equal(Singleton<UserInfoManager>.Instance.FreeCoin + "個", option.FindChild("CurrencyReport/FreeCoin").GetComponent<UILabel>().text);
		Player.Press("OptionDlg", "CurrencyReport/Back");
		Player.Press("OptionDlg", "BaseMenu/BuyInfo");
		// BuyInfo opens the same CurrencyReport panel as the Terms entry.
		Assert.True(option.FindChild("CurrencyReport").gameObject.activeSelf);
		Player.Press("OptionDlg", "CurrencyReport/Back");

		Player.Press("OptionDlg", "BaseMenu/MainMenu/Migration");
		Player.Press("OptionDlg", "SupportIdCreate/MigrationGet");
		Assert.True(WaitDialog("MigrationGetDlg"));
		UILabel id = Singleton<DialogManager>.Instance.GetDialog("MigrationGetDlg").transform.FindChild("IdLabel").GetComponent<UILabel>();
		// The id label fills in only after the server answers.
		Assert.True(EngineHost.RunUntil(() => id.text == "1000-2000-3000-4000", 300));
		Player.Press("MigrationGetDlg", "Close");
		Player.Press("OptionDlg", "SupportIdCreate/MigrationInput");
		Assert.True(WaitDialog("MigrationInputDlg"));
		Close("MigrationInputDlg");
	}

	[Fact]
	public void UpgradeSpendsCoinsAndRaisesTheLevel()
	{
		Lobby();
		Tap("UpgradeButton", Define.SceneIndex.UPGRADE_SCENE);
		// The upgrade rows are read only after the table manager reports its setup done.
		Assert.True(EngineHost.RunUntil(() => Singleton<UpgradeTableManager>.Instance.IsSettingComplete(), 300));
		EngineHost.RunFrames(2);
		Transform item = GameObject.Find("SigenMax").transform;
		Assert.Equal("Lv.1/5", item.FindChild("Lv").GetComponent<UILabel>().text);
		Assert.Equal("500", item.FindChild("Price").GetComponent<UILabel>().text);
		int coin = Singleton<UserInfoManager>.Instance.TotalCoin;

		item.FindChild("Button").gameObject.SendMessage("OnClick");
		Assert.True(WaitDialog("DefaultYesNo"));
		Player.Press("DefaultYesNo", "Yes");
		// The level is polled until the server's answer raises SIGEN_MAX from 1 to 2.
		Assert.True(EngineHost.RunUntil(() => Singleton<UserInfoManager>.Instance.GetUpgradeLevel(Define.PlayerUpgradeType.SIGEN_MAX) == 2, 300));
		EngineHost.RunFrames(2);

		Assert.Equal(coin - 500, Singleton<UserInfoManager>.Instance.TotalCoin);
		Assert.Equal("Lv.2/5", item.FindChild("Lv").GetComponent<UILabel>().text);
		// The next price rises from 500 to 1000 at level 2, while the coins dropped by the 500
		// paid.
		Assert.Equal("1000", item.FindChild("Price").GetComponent<UILabel>().text);
		// Only the bought upgrade moves; TOWER_HP stays at 1.
		Assert.Equal(1, Singleton<UserInfoManager>.Instance.GetUpgradeLevel(Define.PlayerUpgradeType.TOWER_HP));
		// The screen's currency bar shows the coins left.
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("Anchors").GetComponentInChildren<CoinDisplay>().transform.FindChild("Value").GetComponent<UILabel>().text
			== string.Format("{0:###,###,###,###0}", coin - 500), 30));
	}

	[Fact]
	public void CompletedCollectionRewardIsClaimedOnce()
	{
		Lobby();
		Tap("CollectionButton", Define.SceneIndex.COLLECTION_SCENE);
		// Set 1's reward button has an enabled collider and set 2's does not, so only set 1 can be
		// claimed.
		CollectionScrollItem starter = Array.Find(Find<CollectionPanel>().collectionPackageGrid_.GetComponentsInChildren<CollectionScrollItem>(), i => i.CollectionId == 1);
		CollectionScrollItem rare = Array.Find(Find<CollectionPanel>().collectionPackageGrid_.GetComponentsInChildren<CollectionScrollItem>(), i => i.CollectionId == 2);
		Assert.False(rare.transform.FindChild("RewardButton").collider2D.enabled);
		Assert.True(starter.transform.FindChild("RewardButton").collider2D.enabled);
		int seal = Singleton<UserInfoManager>.Instance.TotalSeal;

		starter.transform.FindChild("RewardButton").gameObject.SendMessage("OnClick");
		Assert.True(WaitDialog("RecvRewardDlg"));
		// The coins and seals match the 10 named in the message.
		Assert.Equal("ダイヤ 10個を獲得したゾ", DialogText("RecvRewardDlg"));
		Assert.Equal(seal + 10, Singleton<UserInfoManager>.Instance.TotalSeal);
		Assert.False(starter.transform.FindChild("RewardButton").gameObject.activeSelf);
		Player.Press("RecvRewardDlg", "Ok");

		// Back on the screen the set shows as claimed, and the server gives nothing a second time.
		Back();
		Tap("CollectionButton", Define.SceneIndex.COLLECTION_SCENE);
		// Passing true also returns inactive items, so the lookup does not depend on the item
		// being active.
		starter = Array.Find(Find<CollectionPanel>().collectionPackageGrid_.GetComponentsInChildren<CollectionScrollItem>(true), i => i.CollectionId == 1);
		Assert.False(starter.transform.FindChild("RewardButton").gameObject.activeSelf);
		starter.transform.FindChild("RewardButton").gameObject.SendMessage("OnClick");
		EngineHost.RunFrames(60);
		// After 60 frames the balance is unchanged and no reward dialog is open.
		Assert.Equal(seal + 10, Singleton<UserInfoManager>.Instance.TotalSeal);
		Assert.Null(Singleton<DialogManager>.Instance.GetDialog("RecvRewardDlg"));
	}

	[Fact]
	public void CollectionUnitOpensItsInfoWithoutTheOwnersButtons()
	{
		Lobby();
		Tap("CollectionButton", Define.SceneIndex.COLLECTION_SCENE);
		CollectionUnitItem unit = Find<CollectionPanel>().collectionUnitGrid_.GetComponentInChildren<CollectionUnitItem>();
		unit.transform.FindChild("InfoButton").gameObject.SendMessage("OnClick");
		Assert.True(WaitDialog("UnitInfoPanelDlg"));
		UnitInfoPanel info = Singleton<DialogManager>.Instance.GetDialog("UnitInfoPanelDlg").GetComponent<UnitInfoPanel>();
		// Opened from the collection, the info panel shows the unit's name but hides the level-up
		// and owakareButton_ buttons.
		Assert.Equal(unit.nameLabel_.text, info.name.text);
		Assert.False(info.transform.FindChild("LevelupButton").gameObject.activeSelf);
		Assert.False(info.owakareButton_.gameObject.activeSelf);
	}

	[Fact]
	public void TreasureTabsShowEachDifficultysTreasure()
	{
		Lobby();
		Tap("TreasureButton", Define.SceneIndex.TREASURE_SCENE);
		BigTreasureItem item = Find<BigTreasureItem>();
		// The value follows a color tag in the label's markup; tabs 1, 2 and 3 show 10, 20 and 30.
		Assert.Contains("[fcfb03]10[", item.funcLabel_.text);

		GameObject.Find("Tab2").SendMessage("OnClick");
		Assert.Contains("[fcfb03]20[", item.funcLabel_.text);
		// tapList_ is indexed from 0, so Tab2 lights tapList_[1] and turns tapList_[0] off.
		Assert.True(item.tapList_[1].transform.FindChild("on").gameObject.activeSelf);
		Assert.False(item.tapList_[0].transform.FindChild("on").gameObject.activeSelf);
		GameObject.Find("Tab3").SendMessage("OnClick");
		Assert.Contains("[fcfb03]30[", item.funcLabel_.text);
		Assert.True(item.tapList_[2].transform.FindChild("on").gameObject.activeSelf);
	}

	[Fact]
	public void TreasureScreenListsThePlayersTreasuresAndJumpsToTheDropStage()
	{
		Lobby();
		Tap("TreasureButton", Define.SceneIndex.TREASURE_SCENE);
		SmallTreasureItem[] items = Find<BigTreasureItem>().smallTreasureItemList_;
		Assert.Equal("Small treasure 1", items[0].nameLabel_.text);
		// The first treasure is owned, so its unlock objects show; the second shows its lock
		// objects.
		Assert.True(items[0].unlockObjectSet[0].activeSelf);
		Assert.True(items[1].lockObjectSet[0].activeSelf);
		Assert.Equal("ステージ　1~3", items[0].dropStageLabel_.text);

		// A drop stage behind an uncleared stage is refused; the owned treasure's stage opens the battle lobby.
		items[1].transform.FindChild("MoveButton").gameObject.SendMessage("OnClick");
		Assert.True(WaitDialog("DefaultOk"));
		Assert.Equal("このステージはまだクリアしてないゾ", DialogText("DefaultOk"));
		Player.Press("DefaultOk", "Ok");
		// Reset to 0 so that the later check of 1 proves the move button set it, not a value left
		// from earlier.
		Singleton<GlobalSceneDataManager>.Instance.selectStage = 0;
		items[0].transform.FindChild("MoveButton").gameObject.SendMessage("OnClick");
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevel == (int)Define.SceneIndex.BATTLE_LOBBY_SCENE, 300));
		Assert.Equal(1, Singleton<GlobalSceneDataManager>.Instance.selectStage);
		Assert.Equal(1, Singleton<GlobalSceneDataManager>.Instance.selectDifficulty);
	}

	[Fact]
	public void TreasuresDroppedOnlyBeyondTheLastOpenStageAreListedWithoutADialog()
	{
		// Every open stage is cleared, and the third treasure drops only from stage 4 on.
		Host.Fresh();
		// Flags to reach the server object's private instance fields.
		System.Reflection.BindingFlags inServer = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
		JObject master = (JObject)typeof(GameServer.Server).GetField("master_", inServer).GetValue(Host.Server);
		JObject player = (JObject)typeof(GameServer.Server).GetField("player_", inServer).GetValue(Host.Server);
		// With last_stage 3, the player at stage 4 and stages 1 to 3 cleared, every open stage is
		// done and stage 4 lies beyond them.
		master["sc_comm_value"][0]["last_stage"] = 3;
		player["stage_id"] = 4;
		for (int stage = 1; stage <= 3; stage++)
		{
			((JArray)player["stage_clear"]).Add(new JObject { { "stage_id", stage }, { "difficulty", 1 } });
		}
		// The game starts only after the server's data is changed, so the first requests already
		// see it.
		EngineHost.LoadFirstScene();
		Assert.True(Host.Play(() => Application.loadedLevel == (int)Define.SceneIndex.LOBBY_SCENE));
		// Lobby cannot be used here because it would play the game again; only its chain wait is
		// reused.
		WaitChain(Find<LobbyMainPanel>());

		Tap("TreasureButton", Define.SceneIndex.TREASURE_SCENE);
		EngineHost.RunFrames(10);
		SmallTreasureItem beyond = Find<BigTreasureItem>().smallTreasureItemList_[2];
		Assert.Equal("ステージ　4~6", beyond.dropStageLabel_.text);
		// Listing a treasure whose stages lie beyond the last one opens no dialog.
		Assert.Null(Singleton<DialogManager>.Instance.GetDialog("DefaultOk"));
		// Its move button, tapped, says so.
		beyond.transform.FindChild("MoveButton").gameObject.SendMessage("OnClick");
		// Only the tap on its move button brings up the DefaultOk dialog.
		Assert.True(WaitDialog("DefaultOk"));
	}

	[Fact]
	public void SoundSwitchesInTheOptionsAreSavedAndReadBack()
	{
		Lobby();
		GameObject.Find("LobbyOptionPopupButton").SendMessage("OnClick");
		Assert.True(WaitDialog("OptionDlg"));
		OptionDlg option = Singleton<DialogManager>.Instance.GetDialog<OptionDlg>("OptionDlg");
		UIToggle bgm = option.transform.FindChild("BaseMenu/BgmToggle").GetComponent<UIToggle>();
		UIToggle se = option.transform.FindChild("BaseMenu/SeToggle").GetComponent<UIToggle>();
		// Both switches start on.
		Assert.True(bgm.value && se.value);

		EngineHost.Frame();
		bgm.gameObject.SendMessage("OnClick");
		// Turning the BGM switch off mutes only BGM; SE stays on.
		Assert.True(Singleton<SoundManager>.Instance.IsBgmMute);
		Assert.False(Singleton<SoundManager>.Instance.IsSeMute);
		Player.Press("OptionDlg", "Close");
		EngineHost.RunFrames(5);

		GameObject.Find("LobbyOptionPopupButton").SendMessage("OnClick");
		Assert.True(WaitDialog("OptionDlg"));
		option = Singleton<DialogManager>.Instance.GetDialog<OptionDlg>("OptionDlg");
		Assert.False(option.transform.FindChild("BaseMenu/BgmToggle").GetComponent<UIToggle>().value);
		Assert.True(option.transform.FindChild("BaseMenu/SeToggle").GetComponent<UIToggle>().value);
		// A new DataSaveManager reads the stored settings back; GetData's last argument, 1, is the
		// default when "bgm" is missing, so reading 0 shows the value was saved.
		DataSaveManager setup = new DataSaveManager("setup");
		setup.Load();
		int saved;
		setup.GetData("bgm", out saved, 1);
		Assert.Equal(0, saved);
	}

	[Fact]
	public void EachScreenOfTheLobbyIsEnteredByItsButtonAndLeftByItsBackButton()
	{
		Lobby();
		(string, Define.SceneIndex)[] screens =
		{
			("TeamEditButton", Define.SceneIndex.TEAM_EDIT_SCENE), ("GachaButton", Define.SceneIndex.GACHA_SHOP_SCENE), ("FriendButton", Define.SceneIndex.FRIEND_SCENE),
			("UpgradeButton", Define.SceneIndex.UPGRADE_SCENE), ("CollectionButton", Define.SceneIndex.COLLECTION_SCENE), ("TreasureButton", Define.SceneIndex.TREASURE_SCENE),
			("LobbyInfinityButton", Define.SceneIndex.ENDLESS_BATTLE_LOBBY_SCENE), ("LobbyPvpButton", Define.SceneIndex.PVP_BATTLE_LOBBY_SCENE),
		};
		// Each pair is entered with Tap and left with Back, so every return waits for the lobby's
		// requests before the next button is tapped.
		foreach ((string button, Define.SceneIndex scene) in screens)
		{
			Tap(button, scene);
			Back();
		}
	}

	[Fact]
	public void ProfileLivesAndTheFriendsOnAStageOpenFromTheLobby()
	{
		Lobby();
		GameObject.Find("UserLevelDisplayButton").SendMessage("OnClick");
		Assert.True(WaitDialog("MyProfileDlg"));
		MyProfileDlg profile = Singleton<DialogManager>.Instance.GetDialog<MyProfileDlg>("MyProfileDlg");
		EngineHost.RunFrames(2);
		// Nick, level and friend count are compared together as one array.
		Assert.Equal(new[] { "Player1", "Lv.1", "1/20" }, new[] { profile.nickLabel.text, profile.levelLabel.text, profile.friendCountLabel.text });
		Player.Press("MyProfileDlg", "Close");
		// The lives button's label shows the player's Heart count.
		Assert.Equal(Singleton<UserInfoManager>.Instance.Heart.ToString(), GameObject.Find("LivesButton").transform.FindChild("Label").GetComponent<UILabel>().text);
		GameObject.Find("LivesButton").SendMessage("OnClick");
		Assert.True(WaitDialog("LivesPanel"));
		Player.Press("LivesPanel", "Close");

		// A friend's photo on the map lists the friends on that stage; a row's button shows the friend's team.
		PhotoFrame photo = Array.Find(Find<PhotoFrameManager>().GetComponentsInChildren<PhotoFrame>(), f => !f.transform.FindChild("arrow").gameObject.activeSelf);
		// The photo picked is one whose arrow child is inactive; its tap is sent directly as
		// OnMouseUpAsButton.
		photo.SendMessage("OnMouseUpAsButton");
		Assert.True(WaitDialog("FriendListInStageDlg"));
		GameObject list = Singleton<DialogManager>.Instance.GetDialog("FriendListInStageDlg");
		Assert.Equal("Stage 4", DialogText("FriendListInStageDlg"));
		Transform row = list.GetComponentInChildren<FriendInfoItemInStageDlg>().transform;
		Assert.Equal(new[] { "Friend", "Lv.5" }, new[] { row.FindChild("Name").GetComponent<UILabel>().text, row.FindChild("Lv").GetComponent<UILabel>().text });
		row.FindChild("InfoButton").gameObject.SendMessage("OnClick");
		Assert.True(WaitDialog("FriendTeamInfoDlg"));
		Close("FriendTeamInfoDlg");
		// Closing the team dialog leaves the stage's friend list open underneath.
		Assert.NotNull(Singleton<DialogManager>.Instance.GetDialog("FriendListInStageDlg"));
	}

	[Fact]
	public void ADayThatChangesInAnotherScreenSendsTheGameBackToTheTitleWhenTheLobbyOpens()
	{
		Lobby();
		Tap("GachaButton", Define.SceneIndex.GACHA_SHOP_SCENE);
		// The server moves one day ahead while another screen is open; the back button then
		// returns to the lobby, whose requests meet the new day.
		Host.Server.DaysAhead = 1;
		GameObject.Find("BackButton").SendMessage("OnClick");
		Assert.True(EngineHost.RunUntil(() => DialogText("DefaultOk") == "タイトル画面に戻るゾ", 600));
		// The dialog appears while the game is still in the lobby scene; only its OK button leads
		// to the title scene.
		Assert.Equal((int)Define.SceneIndex.LOBBY_SCENE, Application.loadedLevel);
		Player.Press("DefaultOk", "Ok");
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevel == (int)Define.SceneIndex.TITLE_SCENE, 300));
	}
}
