/*
 * Drives the notice scene and the lobby's gift box by sending the same click and press messages a
 * player's touches would, running engine frames between steps. Each test first plays to its scene
 * with Host, then checks labels, UserInfoManager totals and the test data from EntryTests.
 * OpenGiftBox must run before Rows is useful, since it waits for the box's network traffic to
 * finish and its rows to appear. TapUntil lets notice tests get past the daily bonus and reward
 * messages that come up on the way.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The notice scene's notices, and the gift box opened from the lobby: claiming gifts and deleting mail.</summary>
public class NoticeTests
{
	static GameObject Dialog(string name)
	{
		// CloseDialog waits for this to come back null, which is how a closed dialog is detected.
		return Singleton<DialogManager>.Instance.GetDialog(name);
	}

	static string Comment(string dialog)
	{
		// There is no null check here, so it is only called after a wait has shown the dialog is
		// open.
		return Dialog(dialog).transform.FindChild("CommentLabel").GetComponent<UILabel>().text;
	}

	/// <summary>Taps the lobby's gift box button and waits for the box's list.</summary>
	static GiftBoxPopupPanel OpenGiftBox()
	{
		GameObject.Find("LobbyGiftBoxPopupButton").SendMessage("OnClick");
		GiftBoxPopupPanel box = Singleton<DialogManager>.Instance.GetDialog<GiftBoxPopupPanel>("GiftBoxPopupPanel");
		// The wait needs both an empty send queue and at least one row, for up to 2000 frames, so
		// a test fails here if the box opens empty.
		Assert.True(EngineHost.RunUntil(() => NetworkProcesser.GetSendInfoCount() == 0 && Rows(box).Count > 0, 2000));
		return box;
	}

	static List<GiftBoxItem> Rows(GiftBoxPopupPanel box)
	{
		// Passing true also counts rows on inactive objects.
		return box.GetComponentsInChildren<GiftBoxItem>(true).ToList();
	}

	static void CloseDialog(string name)
	{
		Dialog(name).transform.FindChild("OkButton").gameObject.SendMessage("OnClick");
		// The wait's result is not checked, so a dialog still open after 100 frames does not fail
		// the test here.
		EngineHost.RunUntil(() => Dialog(name) == null, 100);
	}

	/// <summary>Runs frames with the player tapping the daily bonus panel and the reward messages, once a second.</summary>
	static bool TapUntil(System.Func<bool> done)
	{
		return EngineHost.RunUntil(() =>
		{
			if (done())
			{
				return true;
			}
			// This acts every 30th frame: it taps the daily bonus panel if it can, and otherwise
			// presses Ok on a reward message.
			if (Time.frameCount % 30 == 0 && !Player.Tap("DailyBonusPanel"))
			{
				Player.Press("DefaultOk", "Ok");
			}
			return false;
		}, 3000);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void NoticeMarkedDoNotShowTodayIsNotShownAgainThatDay(bool noSee)
	{
		Host.PlayTo(Define.SceneIndex.NOTICE_SCENE);
		Assert.True(TapUntil(() => GameObject.Find("NoticePanel") != null));
		Transform panel = GameObject.Find("NoticePanel").transform;
		Assert.NotNull(panel.FindChild("Image").GetComponent<UITexture>().mainTexture);
		// Go opens the notice's page and shows the same notice again.
		panel.FindChild("GoButton").gameObject.SendMessage("OnClick");
		Assert.True(panel.gameObject.activeSelf);
		// A count of 1 after Go shows that opening the page did not use up the notice.
		Assert.Equal(1, Singleton<NoticeManager>.Instance.GetNoticeCount());
		if (noSee)
		{
			panel.FindChild("NoSee").gameObject.SendMessage("OnClick");
		}
		panel.FindChild("CloseButton").gameObject.SendMessage("OnClick");
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevel == (int)Define.SceneIndex.LOBBY_SCENE, 2000));

		// The restart checks what the notice scene does on a second visit the same day.
		EntryTests.Restart();
		Assert.True(Host.Play(() => Application.loadedLevel == (int)Define.SceneIndex.NOTICE_SCENE));
		bool shown = false;
		// The |= keeps shown true once the panel has been seen. With noSee true, no panel appears
		// and the loop ends at the lobby with shown false.
		Assert.True(TapUntil(() => (shown |= GameObject.Find("NoticePanel") != null) || Application.loadedLevel == (int)Define.SceneIndex.LOBBY_SCENE));
		Assert.Equal(!noSee, shown);
	}

	[Fact]
	public void ClaimingOneGiftThenAllMovesThemIntoThePlayerAndEmptiesTheBox()
	{
		Host.PlayTo(Define.SceneIndex.LOBBY_SCENE);
		JObject data = EntryTests.Data();
		// Only the first day's bonus and its first reward are expected in the box.
		JObject bonus = (JObject)data["master"]["daily_bonus_all"][0];
		// The expected gifts are the player's own gifts, each special login reward turned into a
		// type and count pair, and the day's bonus at the end. For example, 2 gifts and 1 login
		// reward give 4 rows.
		List<JToken> sent = data["player"]["gifts"].Concat(data["master"]["particular_login_reward"]
			.Select(p => new JObject { ["type"] = p["reward_type"], ["count"] = p["reward_count"] }))
			.Append(new JObject { ["type"] = bonus["reward_type_1"], ["count"] = bonus["reward_count_1"] }).ToList();
		// Every COIN entry is summed, including the one claimed alone, because the final total is
		// checked against the starting coins.
		int coins = sent.Where(g => (string)g["type"] == "COIN").Sum(g => (int)g["count"]);
		int freeCoin = Singleton<UserInfoManager>.Instance.FreeCoin;

		// The day's bonus and the special login reward wait in the box with the gifts the player had.
		GiftBoxPopupPanel box = OpenGiftBox();
		Assert.Equal(sent.Count, Rows(box).Count);

		GiftBoxItem first = Rows(box).First(r => r.GiftType == "COIN");
		// The expected amount is the count of the first COIN entry in the list.
		int firstCount = (int)sent.First(g => (string)g["type"] == "COIN")["count"];
		first.transform.FindChild("ReceiveButton").gameObject.SendMessage("OnClick");
		Assert.True(EngineHost.RunUntil(() => Dialog("RecvRewardDlg") != null, 2000));
		Assert.Equal(firstCount + " コインを獲得したゾ", Comment("RecvRewardDlg"));
		// A single claim adds to FreeCoin right away, before the reward dialog is closed.
		Assert.Equal(freeCoin + firstCount, Singleton<UserInfoManager>.Instance.FreeCoin);
		CloseDialog("RecvRewardDlg");
		// The claimed row is gone once the reward dialog is closed.
		Assert.Equal(sent.Count - 1, Rows(box).Count);

		box.transform.FindChild("ReceiveAllButton").gameObject.SendMessage("OnClick");
		Assert.True(EngineHost.RunUntil(() => Dialog("DefaultOk") != null, 2000));
		Assert.Equal("プレゼントをまとめて受け取ったゾ", Comment("DefaultOk"));
		// The whole COIN total being added once shows that Receive All did not pay the claimed
		// gift a second time.
		Assert.Equal(freeCoin + coins, Singleton<UserInfoManager>.Instance.FreeCoin);
		EngineHost.RunFrames(2);
		// Receive All leaves MAIL rows, since mail carries no reward.
		Assert.All(Rows(box), r => Assert.Equal("MAIL", r.GiftType));
	}

	[Fact]
	public void GiftPastAMaximumIsRefusedAndStaysInTheBox()
	{
		Host.PlayTo(Define.SceneIndex.LOBBY_SCENE);
		int heart = Singleton<UserInfoManager>.Instance.Heart;
		// The count is one more than the room left. For example, a maximum of 5 with 3 held sends
		// 3, which would make 6.
		Host.Server.SendGift("HEART", 0, (int)EntryTests.Data()["master"]["limits"]["max_heart"] - heart + 1, "Crayons");

		GiftBoxPopupPanel box = OpenGiftBox();
		Rows(box).First(r => r.GiftType == "HEART").transform.FindChild("ReceiveButton").gameObject.SendMessage("OnClick");
		Assert.True(EngineHost.RunUntil(() => Dialog("DefaultOk") != null, 2000));
		Assert.Equal("これ以上持てないゾ", Comment("DefaultOk"));
		// A refused gift changes nothing: hearts stay the same, no reward dialog opens and the row
		// stays.
		Assert.Equal(heart, Singleton<UserInfoManager>.Instance.Heart);
		Assert.Null(Dialog("RecvRewardDlg"));
		Assert.Contains(Rows(box), r => r.GiftType == "HEART");
	}

	[Fact]
	public void DeletedMailLeavesTheBox()
	{
		Host.PlayTo(Define.SceneIndex.LOBBY_SCENE);
		JToken mail = EntryTests.Data()["player"]["gifts"].First(g => (string)g["type"] == "MAIL");

		GiftBoxPopupPanel box = OpenGiftBox();
		Rows(box).First(r => r.GiftType == "MAIL").transform.FindChild("MailButton").gameObject.SendMessage("OnClick");
		MailDlg dlg = Singleton<DialogManager>.Instance.GetDialog<MailDlg>("MailDlg");
		// The dialog's body must show the mail's message from the test data.
		Assert.Equal((string)mail["message"], dlg.transform.FindChild("Body").GetComponent<UILabel>().text);
		Assert.True(Player.Press("MailDlg", "Delete"));
		// Deleting takes two steps: Delete, then Yes in the confirm dialog.
		Assert.True(Player.Press("DefaultYesNo", "Yes"));
		Assert.True(EngineHost.RunUntil(() => Dialog("MailDlg") == null, 2000));
		// Two frames let the list rebuild after the dialog closes.
		EngineHost.RunFrames(2);
		Assert.DoesNotContain(Rows(box), r => r.GiftType == "MAIL");

		Assert.True(Player.Press("GiftBoxPopupPanel", "Close"));
		EngineHost.RunFrames(2);
		// Opening the box again shows the deletion held, not just that a row was hidden.
		Assert.DoesNotContain(Rows(OpenGiftBox()), r => r.GiftType == "MAIL");
	}
}
