/*
 * Tests the friend scene against the server's seeded player. The scenes covered are requests by
 * friend code, accepting and rejecting a received request, deleting a friend from the list or from
 * the team dialog, and the Facebook panel without sign-in. Each test opens the scene through
 * OpenFriendScene, which plays to the lobby, waits out its requests, taps the friend button and
 * waits for the received requests to load. Helpers tap by sending OnClick to named children and
 * read dialog labels, so the tests depend on the scene's child names.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The friend screen: requests by code, received requests, the friend list, a friend's team, Facebook.</summary>
public class FriendTests
{
	static void OpenFriendScene()
	{
		Host.PlayTo(Define.SceneIndex.LOBBY_SCENE);
		// The lobby's own requests are answered before the player leaves it.
		EngineHost.Frame();
		Assert.True(EngineHost.RunUntil(() => NetworkProcesser.GetSendInfoCount() == 0, 300));
		GameObject.Find("FriendButton").SendMessage("OnClick");
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevel == (int)Define.SceneIndex.FRIEND_SCENE, 300));
		// The request count stays "0/0" until the received requests are answered.
		UILabel requests = Find<FriendMainPanel>().requestCountLabel_;
		// Both conditions must hold within 300 frames: the label has changed and nothing is
		// queued.
		Assert.True(EngineHost.RunUntil(() => requests.text != "0/0" && NetworkProcesser.GetSendInfoCount() == 0, 300));
	}

	static T Find<T>() where T : Object
	{
		// Returns null when no active object of type T exists; the accept and reject tests rely on
		// that to see the request row gone.
		return (T)Object.FindObjectOfType(typeof(T));
	}

	static UILabel Child(Component owner, string name)
	{
		return owner.transform.FindChild(name).GetComponent<UILabel>();
	}

	// Taps the named button of a panel or list row.
	static void TapIn(Component owner, string button)
	{
		owner.transform.FindChild(button).gameObject.SendMessage("OnClick");
	}

	// Waits for the dialog the answer opens and returns its text, then closes it.
	static string DialogText(string dialog, string button)
	{
		Assert.True(EngineHost.RunUntil(() => Singleton<DialogManager>.Instance.GetDialog(dialog) != null, 300));
		GameObject dlg = Singleton<DialogManager>.Instance.GetDialog(dialog);
		// The text is read before the button is pressed, since pressing closes the dialog.
		string text = dlg.transform.FindChild("CommentLabel").GetComponent<UILabel>().text;
		Player.Press(dialog, button);
		// Waits for the close so that a following DialogText call cannot find this same dialog.
		Assert.True(EngineHost.RunUntil(() => Singleton<DialogManager>.Instance.GetDialog(dialog) == null, 300));
		return text;
	}

	static string[] ListedFriends()
	{
		FriendScrollViewPanel list = GameObject.Find("FriendPanel").GetComponent<FriendScrollViewPanel>();
		// Ids are taken in grid child order, so the arrays compare in the displayed order.
		return list.uiGrid_.GetComponentsInChildren<FriendSceneFriendScrollItem>().Select(i => i.GetFriendInfo().friendId_).ToArray();
	}

	[Fact]
	public void RequestByCodeReachesTheServerAndOtherCodesAreRefused()
	{
		OpenFriendScene();
		FriendCodePanel panel = Find<FriendCodePanel>();
		UIInput input = panel.transform.FindChild("friendCodeInput_").GetComponent<UIInput>();
		// The player's own code is shown with a space after its fourth digit.
		Assert.Equal("2000 0001", Child(panel, "myCodeLabel_").text);

		// Each code below gets its own dialog text, so the four inputs show four separate
		// outcomes.
		input.value = "20000003";
		TapIn(panel, "SendButton");
		Assert.Equal("Visitorにフレンドリクエストを送ったゾ", DialogText("DefaultOk", "Ok"));

		input.value = "29999999";
		TapIn(panel, "SendButton");
		Assert.Equal("このコードだと見つからないゾ　もう一度確認してみてね", DialogText("DefaultOk", "Ok"));

		input.value = "20000002";
		TapIn(panel, "SendButton");
		Assert.Equal("既にフレンドだゾ", DialogText("DefaultOk", "Ok"));

		// The spaced form shown by myCodeLabel_ is nine characters and is refused as input, unlike
		// the eight-digit form.
		input.value = "2000 0002";
		TapIn(panel, "SendButton");
		Assert.Equal("コードは８文字だゾ", DialogText("DefaultOk", "Ok"));
	}

	[Fact]
	public void AcceptedRequestBecomesAListedFriendAndDeletingRemovesIt()
	{
		OpenFriendScene();
		// The label reads 1/10 with the one seeded request, and P00002 is the only friend before
		// accepting.
		Assert.Equal("1/10", Find<FriendMainPanel>().requestCountLabel_.text);
		Assert.Equal(new[] { "P00002" }, ListedFriends());

		RequestFriendScrollItem request = Find<RequestFriendScrollItem>();
		Assert.Equal("Visitor", request.nameLabel_.text);
		TapIn(request, "AcceptButton");
		// Waits for the grid to rebuild with two rows; P00003 is listed after P00002, and the
		// request row is gone.
		Assert.True(EngineHost.RunUntil(() => ListedFriends().Length == 2, 300));
		Assert.Equal(new[] { "P00002", "P00003" }, ListedFriends());
		Assert.Null(Find<RequestFriendScrollItem>());

		FriendSceneFriendScrollItem row = Find<FriendScrollViewPanel>().uiGrid_.GetComponentsInChildren<FriendSceneFriendScrollItem>()
			.First(i => i.GetFriendInfo().friendId_ == "P00003");
		// Deleting asks for confirmation in DefaultYesNo; afterwards the friend is gone from both
		// the grid and UserInfoManager's list.
		TapIn(row, "wakareruButton");
		Player.Press("DefaultYesNo", "Yes");
		Assert.True(EngineHost.RunUntil(() => ListedFriends().Length == 1, 300));
		Assert.Equal(new[] { "P00002" }, ListedFriends());
		Assert.DoesNotContain(Singleton<UserInfoManager>.Instance.GetFriendList(), f => f.friendId_ == "P00003");
	}

	[Fact]
	public void RejectedRequestLeavesTheListAndMakesNoFriend()
	{
		OpenFriendScene();
		// Rejecting removes the request row without adding P00003 to the grid or to the loaded
		// list.
		TapIn(Find<RequestFriendScrollItem>(), "RejectButton");
		Assert.True(EngineHost.RunUntil(() => Find<RequestFriendScrollItem>() == null, 300));
		Assert.Equal(new[] { "P00002" }, ListedFriends());
		Assert.DoesNotContain(Singleton<UserInfoManager>.Instance.GetFriendList(), f => f.friendId_ == "P00003");
	}

	[Fact]
	public void FriendsTeamIsShownFromTheServerAndTheDialogCanEndTheFriendship()
	{
		OpenFriendScene();
		TapIn(Find<FriendSceneFriendScrollItem>(), "InfoButton");
		FriendTeamInfoPanel dlg = Singleton<DialogManager>.Instance.GetDialog("FriendTeamInfoDlg").GetComponent<FriendTeamInfoPanel>();
		// The dialog opens at the tap, and its unit grid fills from the server's answer; the three
		// rows show levels 8, 6, 5 in grid order.
		Assert.True(EngineHost.RunUntil(() => dlg.uiGrid_.transform.childCount == 3, 300));

		Assert.Equal("Friend", dlg.usernickLabel_.text);
		Assert.Equal("Lv.5", dlg.userLvLabel_.text);
		FriendTeamInfoUnitItem[] units = dlg.uiGrid_.GetComponentsInChildren<FriendTeamInfoUnitItem>();
		Assert.Equal(new[] { "Lv.8", "Lv.6", "Lv.5" }, units.Select(u => u.levelLabel_.text).ToArray());

		// Delete in the team dialog confirms through DefaultYesNo, like the list's own button, and
		// leaves no friends.
		Player.Press("FriendTeamInfoDlg", "Delete");
		Player.Press("DefaultYesNo", "Yes");
		Assert.True(EngineHost.RunUntil(() => ListedFriends().Length == 0, 300));
		Assert.Empty(Singleton<UserInfoManager>.Instance.GetFriendList());
	}

	[Fact]
	public void FacebookFriendsWithoutSignInStopAtTheLoginButton()
	{
		OpenFriendScene();
		FacebookFriendInvitePanel panel = Find<FacebookFriendInvitePanel>();
		GameObject loginButton = panel.transform.FindChild("facebookLoginButton_").gameObject;
		GameObject loading = panel.transform.FindChild("networkLoadingOb_").gameObject;
		Assert.True(loginButton.activeSelf);

		// Without sign-in the tap changes nothing: after 5 frames the button is still shown, with
		// no loading object, no rows, no FacebookId and nothing queued.
		loginButton.SendMessage("OnClick");
		EngineHost.RunFrames(5);

		Assert.True(loginButton.activeSelf);
		Assert.False(loading.activeSelf);
		Assert.Equal(0, panel.uiGrid_.transform.childCount);
		Assert.True(string.IsNullOrEmpty(Singleton<UserInfoManager>.Instance.FacebookId));
		Assert.Equal(0, NetworkProcesser.GetSendInfoCount());
	}
}
