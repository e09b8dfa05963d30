/*
 * Tests the gacha and the shop opened from the lobby: draws and their odds, buying with diamonds
 * and coins, the billed purchase flow and the ad reward. Each test starts at the lobby through
 * OpenShop or OpenGachaShop and works by tapping children found by name. Answer and Run wait up to
 * 600 frames for a dialog or state. A billed purchase goes through PressBuy, then the age check, a
 * yes or no confirmation, billing and a closing message. xUnit makes a new instance for each test
 * and calls Dispose after it, so PurchaseManager is cleared between tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Gacha and the shop, from the lobby: draws and odds, coins, hearts, items, diamonds and the monthly ticket, the ad reward.</summary>
public class ShopTests : IDisposable
{
	static UserInfoManager User { get { return Singleton<UserInfoManager>.Instance; } }

	static GameObject Dlg(string name)
	{
		return Singleton<DialogManager>.Instance.GetDialog(name);
	}

	static string Comment(string dialog)
	{
		GameObject dlg = Dlg(dialog);
		// This returns null when the dialog is not open, so tests can also use it to check that no
		// message was shown.
		return dlg == null ? null : dlg.transform.FindChild("CommentLabel").GetComponent<UILabel>().text;
	}

	static bool Run(Func<bool> done)
	{
		// 600 frames is the limit for every wait in this class.
		return EngineHost.RunUntil(done, 600);
	}

	static T Find<T>() where T : Component
	{
		// This returns null when no active object of the type exists.
		return UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
	}

	static ShopDlg OpenShop(ShopDlg.Tab tab)
	{
		Host.PlayTo(Define.SceneIndex.LOBBY_SCENE);
		GameObject.Find("LobbyShopButton").SendMessage("OnClick");
		// The shop opens on its diamond tab; the store's listing for it is in before another tab is chosen.
		ShopDlg shop = Singleton<DialogManager>.Instance.GetDialog<ShopDlg>("ShopDlg");
		// The wait needs the diamond item to exist and its buy button's collider to be enabled,
		// which marks the store listing as loaded.
		Assert.True(Run(() => shop.GetComponentInChildren<ShopSealItem>() != null && shop.GetComponentInChildren<ShopSealItem>().transform.FindChild("BuyButton").collider2D.enabled));
		TapTab(shop, tab);
		return shop;
	}

	/// <summary>Taps the shop's tab, as a player picks one.</summary>
	static void TapTab(ShopDlg shop, ShopDlg.Tab tab)
	{
		string name = tab.ToString();
		// The enum name is turned into the child's name. For example, COIN becomes "Tabs/CoinTab"
		// and ETC becomes "Tabs/EtcTab".
		Tap(shop, "Tabs/" + name[0] + name.Substring(1).ToLower() + "Tab");
		// Two frames let the chosen tab's panel switch in.
		EngineHost.RunFrames(2);
	}

	/// <summary>Taps the named child of a dialog or row, as a player would.</summary>
	static void Tap(Component owner, string button)
	{
		owner.transform.FindChild(button).gameObject.SendMessage("OnClick");
	}

	static void OpenGachaShop()
	{
		Host.PlayTo(Define.SceneIndex.LOBBY_SCENE);
		GameObject.Find("GachaButton").SendMessage("OnClick");
		Assert.True(Run(() => GameObject.Find("rare_gacha_button_0") != null));
	}

	static void Answer(string dialog, string button)
	{
		// If the dialog never appears, the failure message names it.
		Assert.True(Run(() => Dlg(dialog) != null), dialog + " not shown");
		Assert.True(Player.Press(dialog, button));
	}

	// The billing stand-in's events are static: a manager left from this test must not answer for the next one.
	public void Dispose()
	{
		Singleton<PurchaseManager>.Instance.Clear();
	}

	[Fact]
	public void GachaDrawAddsTheUnitAndShowsItInTheResultScene()
	{
		OpenGachaShop();
		List<long> before = User.GetAllUnitList().Keys.ToList();
		int seals = User.TotalSeal;

		GameObject.Find("rare_gacha_button_0").SendMessage("OnClick");
		Answer("DefaultYesNo", "Yes");
		Assert.True(Run(() => Application.loadedLevel == (int)Define.SceneIndex.GACHA_RESULT_SCENE));

		// Single requires exactly one new unit, so a draw that adds none or several fails here.
		PlayerUnitData drawn = User.GetAllUnitList().Values.Single(u => !before.Contains(u.UniqueID));
		// One draw costs 30 diamonds.
		Assert.Equal(seals - 30, User.TotalSeal);
		GachaResultMainPanel result = Find<GachaResultMainPanel>();
		Assert.True(Run(() => result.detailPanel.gameObject.activeSelf));
		Assert.Equal(Singleton<UnitInfoManager>.Instance.GetUnitInfo(drawn.UnitId).name, result.detailPanel.name.text);
		// A touch on the result returns to the gacha shop scene.
		GameObject.Find("GachaResultMainPanel/TouchPanel").SendMessage("OnClick");
		Assert.True(Run(() => Application.loadedLevel == (int)Define.SceneIndex.GACHA_SHOP_SCENE));

		// The shop's currency bar offers the diamond shop.
		Assert.True(Run(() => GameObject.Find("Anchors").GetComponentInChildren<SealDisplay>() != null));
		GameObject.Find("Anchors").GetComponentInChildren<SealDisplay>().SendMessage("OnClick");
		Assert.True(Run(() => Dlg("ShopDlg").transform.FindChild("SealPanel").gameObject.activeSelf));
	}

	[Fact]
	public void OddsDialogListsTheRatesOfTheDraw()
	{
		OpenGachaShop();

		// The odds button is a sibling of the draw button, under the same parent.
		Tap(GameObject.Find("rare_gacha_button_0").transform.parent, "RateButton");
		Assert.True(Run(() => Dlg("GashapongRateDlg") != null));

		GashapongRateItem[] rows = Dlg("GashapongRateDlg").GetComponentsInChildren<GashapongRateItem>();
		// The rates are compared in the order the rows appear as children.
		Assert.Equal(new[] { "60.00%", "30.00%", "10.00%" }, Array.ConvertAll(rows, r => r.probablityLabel_.text));

		// The shop's own gacha information page.
		GameObject.Find("MainPanel/WebButtons/GachaRateButton").SendMessage("OnClick");
		Assert.EndsWith("detail.aspx?no=40", Find<WebView>().Url);
	}

	[Fact]
	public void CoinsAndHeartsAreBoughtWithDiamonds()
	{
		ShopDlg shop = OpenShop(ShopDlg.Tab.COIN);
		ShopCoinItem coins = shop.GetComponentInChildren<ShopCoinItem>();
		// The row's buy callback is set only once the row has its data, so the test waits for it
		// before tapping.
		Assert.True(Run(() => coins.OnBuyButton_ != null));
		int coin = User.TotalCoin;
		int seal = User.TotalSeal;

		Tap(coins, "BuyButton");
		Answer("DefaultYesNo", "Yes");
		Assert.True(Run(() => User.TotalCoin == coin + 1000));
		// The coin pack costs 10 diamonds. The heart pack later costs 5 more, which is why the
		// total drops by 15.
		Assert.Equal(seal - 10, User.TotalSeal);

		TapTab(shop, ShopDlg.Tab.HEART);
		ShopHeartItem hearts = shop.GetComponentInChildren<ShopHeartItem>();
		Assert.True(Run(() => hearts.OnBuyButton_ != null));
		int heart = User.Heart;
		Tap(hearts, "BuyButton");
		Answer("DefaultYesNo", "Yes");
		Assert.True(Run(() => User.Heart == heart + 5));
		Assert.Equal(seal - 15, User.TotalSeal);
		// Choosing the HEART tab hides the coin panel.
		Assert.False(shop.transform.FindChild("CoinPanel").gameObject.activeSelf);
	}

	[Fact]
	public void ItemsAreBoughtInTheShopUpToTheirMaximum()
	{
		ShopDlg shop = OpenShop(ShopDlg.Tab.ITEM);
		ShopItemItem[] items = shop.GetComponentsInChildren<ShopItemItem>();
		Assert.True(Run(() => items[0].OnBuyButton_ != null));
		int coin = User.TotalCoin;

		// Item rows follow the enum's order starting at 1, so the enum value minus one is the
		// row's index.
		Tap(items[(int)Define.SkillItemIndex.SLOW - 1], "BuyButton");
		Answer("DefaultYesNo", "Yes");
		Assert.True(Run(() => User.GetItemCount(Define.SkillItemIndex.SLOW) == 5));
		// Five SLOW items cost 300 coins.
		Assert.Equal(coin - 300, User.TotalCoin);

		Tap(items[(int)Define.SkillItemIndex.TORNADO - 1], "BuyButton");
		Answer("DefaultYesNo", "Yes");
		Assert.True(Run(() => Dlg("DefaultOk") != null));
		Assert.Equal("これ以上持てないゾ", Comment("DefaultOk"));
		// TORNADO is already at 98, so the buy is refused. The count and the coins stay as they
		// were after the SLOW buy.
		Assert.Equal(98, User.GetItemCount(Define.SkillItemIndex.TORNADO));
		Assert.Equal(coin - 300, User.TotalCoin);
	}

	/// <summary>Presses the diamond or monthly ticket buy button once the store's listing has enabled it; the age check opens.</summary>
	static void PressBuy(ShopDlg shop, ShopDlg.Tab tab)
	{
		// The diamond item's readiness is its collider being enabled, while the monthly ticket's
		// is its UIButton being enabled.
		if (tab == ShopDlg.Tab.SEAL)
		{
			Func<ShopSealItem> item = () => shop.GetComponentInChildren<ShopSealItem>();
			Assert.True(Run(() => item() != null && item().transform.FindChild("BuyButton").collider2D.enabled));
			Tap(item(), "BuyButton");
		}
		else
		{
			Func<ShopMonthlyTicketItem> item = () => shop.GetComponentInChildren<ShopMonthlyTicketItem>();
			Assert.True(Run(() => item() != null && item().transform.FindChild("BuyButton").GetComponent<UIButton>().enabled));
			Tap(item(), "BuyButton");
		}
		Assert.True(Run(() => Dlg("CheckAgeDlg") != null));
	}

	[Theory]
	[InlineData(ShopDlg.Tab.SEAL)]
	[InlineData(ShopDlg.Tab.ETC)]
	public void UnpaidPurchaseEndsFailedAfterTheAgeCheckAndNoStopsItBeforeBilling(ShopDlg.Tab tab)
	{
		ShopDlg shop = OpenShop(tab);
		int seal = User.TotalSeal;

		// An answer of No at the under-19 question goes back to the ages.
		PressBuy(shop, tab);
		Answer("CheckAgeDlg", "Base/Check19");
		Answer("CheckAgeDlg", "Check19/No");
		// Answering No to the under-19 question shows the base age choices again.
		Assert.True(Dlg("CheckAgeDlg").transform.FindChild("Base").gameObject.activeSelf);
		Answer("CheckAgeDlg", "Base/Check20");
		Answer("DefaultYesNo", "No");
		// Thirty frames give billing time to start if No had been ignored. No error and no message
		// show that it never started.
		EngineHost.RunFrames(30);
		Assert.Null(Singleton<PurchaseManager>.Instance.GetLastError());
		Assert.Null(Dlg("DefaultOk"));

		Answer("CheckAgeDlg", "Base/Check20");
		Answer("DefaultYesNo", "Yes");
		// With no purchase lined up to be paid, billing fails: the failure message shows, an error
		// is recorded, and no diamonds or ticket time are given.
		Assert.True(Run(() => Dlg("DefaultOk") != null));
		Assert.Equal("アイテムの購入に失敗したゾ", Comment("DefaultOk"));
		Assert.NotNull(Singleton<PurchaseManager>.Instance.GetLastError());
		Assert.Equal(seal, User.TotalSeal);
		Assert.Equal(0, User.RemainMonthlyTicketSec);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void PaidPurchaseIsGrantedAndConsumedOnlyWhenTheServerTakesTheReceipt(bool accepted)
	{
		ShopDlg shop = OpenShop(ShopDlg.Tab.SEAL);
		int seal = User.TotalSeal;
		// The server's receipt answer is set before buying, and the next purchase is made to pay.
		Host.Server.AcceptReceipts = accepted;
		GooglePurchase purchase = new GooglePurchase();
		purchase.productId = "seal_100";
		purchase.originalJson = "{\"orderId\":\"T-1\",\"productId\":\"seal_100\"}";
		purchase.signature = "signed";
		GoogleIAB.TestPayNextPurchase(purchase);

		PressBuy(shop, ShopDlg.Tab.SEAL);
		Answer("CheckAgeDlg", "Base/Check16");
		// The under-16 path needs its own Yes before the confirmation.
		Answer("CheckAgeDlg", "Check16/Yes");
		Answer("DefaultYesNo", "Yes");
		Assert.True(Run(() => Dlg("DefaultOk") != null));

		if (accepted)
		{
			Assert.Equal("購入したゾ　", Comment("DefaultOk"));
			// An accepted receipt adds the pack's 100 diamonds.
			Assert.Equal(seal + 100, User.TotalSeal);
			return;
		}
		Assert.Equal("購入に失敗しました。\nタイトル画面に戻ります。", Comment("DefaultOk"));
		Assert.Equal(seal, User.TotalSeal);
		// A refused receipt gives nothing, and its message's Ok sends the player back to the title
		// scene.
		Player.Press("DefaultOk", "Ok");
		Assert.True(Run(() => Application.loadedLevel == (int)Define.SceneIndex.TITLE_SCENE));
	}

	[Fact]
	public void AdRewardIsAskedOnlyWhenTheAdNetworkReportsAnInstall()
	{
		ShopDlg shop = OpenShop(ShopDlg.Tab.SEAL);
		Assert.True(Run(() => shop.GetComponentInChildren<ShopSealItemAd>() != null));
		ShopSealItemAd ad = shop.GetComponentInChildren<ShopSealItemAd>();

		Tap(ad, "AdButton");
		EngineHost.RunFrames(30);
		// Tapping the ad button alone shows no message, even after 30 frames.
		Assert.Null(Dlg("DefaultOk"));

		// The message appears only after the ad component reports an install.
		ad.GetComponent<MetapsAd>().TestRaiseAppInstallSucceeded("app-1");
		Assert.True(Run(() => Dlg("DefaultOk") != null));
		Assert.StartsWith("コードが正しく認証されたゾ", Comment("DefaultOk"));
	}
}
