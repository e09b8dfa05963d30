using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>Team edit, unit fusion and selling, driven by taps on the panels' buttons and rows.</summary>
public class TeamTests
{
	static UserInfoManager User { get { return Singleton<UserInfoManager>.Instance; } }

	// The server stand-in's player data, as it holds it in memory.
	static JObject ServerPlayer
	{
		get { return (JObject)typeof(GameServer.Server).GetField("player_", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Host.Server); }
	}

	static JObject ServerUnit(long id)
	{
		return ServerPlayer["units"].Cast<JObject>().FirstOrDefault(u => (long)u["id"] == id);
	}

	/// <summary>The team edit scene, entered by the lobby's team edit button.</summary>
	static TeamEditMainPanel TeamEdit()
	{
		Host.PlayTo(Define.SceneIndex.LOBBY_SCENE);
		GameObject.Find("TeamEditButton").SendMessage("OnClick");
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevel == (int)Define.SceneIndex.TEAM_EDIT_SCENE, 600));
		TeamEditMainPanel main = Singleton<TeamEditSceneManager>.Instance.teamEditmainPanel;
		Assert.True(EngineHost.RunUntil(() => main.GetCurrentSelectTeamItem() != null, 300));
		return main;
	}

	static T Item<T>(Component root, System.Func<T, bool> match) where T : Component
	{
		return root.GetComponentsInChildren<T>(true).FirstOrDefault(match);
	}

	[Fact]
	public void TeamEditSavesSlotsAndNewLeader()
	{
		TeamEdit();
		TeamEditSceneManager manager = Singleton<TeamEditSceneManager>.Instance;

		TeamSettingPanel panel = manager.teamSettingPanel;
		GameObject.Find("TeamEditButton").SendMessage("OnClick");
		EngineHost.RunFrames(30);
		// While the panel is open the team cards under it take no touches.
		Assert.False(manager.teamEditmainPanel.teamGrid.GetChild(0).GetComponent<BoxCollider>().enabled);
		TeamEditUnitItemForAllEdit[] slots = panel.teamEditUnitItemListForAllEdit;
		slots[3].SendMessage("OnClick");
		Assert.True(slots[3].selectFrame_.activeSelf);
		Item<TeamEditInventoryUnitItem>(panel, i => i.GetUnitData() != null && i.GetUnitData().UniqueID == 5).SendMessage("OnClick");
		EngineHost.RunFrames(90);
		Assert.Equal(5, slots[3].GetUnitData().UniqueID);

		// The new member is made leader from its info dialog.
		slots[3].transform.FindChild("Container/infoButton").gameObject.SendMessage("OnClick");
		Player.Press("UnitInfoPanelDlg", "Leader");
		Assert.True(slots[3].IsLeader());
		panel.closeButton.SendMessage("OnClick");
		EngineHost.RunFrames(60);

		GameObject.Find("TeamSaveButton").SendMessage("OnClick");
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevel == (int)Define.SceneIndex.LOBBY_SCENE, 600));

		Assert.Equal(new long[] { 1, 2, 3, 5, 0 }, User.GetMyTeam().myTeamUnitListByUniqueId);
		Assert.Equal(3, User.GetMyTeam().GetLeaderSlot(true));
		Assert.Equal(1006, User.ProfileUnitId);
		JObject team = (JObject)ServerPlayer["teams"][0];
		Assert.Equal(5L, (long)team["slot4"]);
		Assert.Equal(4, (int)team["leader_slot"]);
		Assert.Equal(1006, (int)ServerPlayer["profile_unit_id"]);
	}

	/// <summary>The team edit scene's team panel, opened by its button.</summary>
	static TeamSettingPanel TeamEditPanel()
	{
		TeamEdit();
		GameObject.Find("TeamEditButton").SendMessage("OnClick");
		EngineHost.RunFrames(30);
		return Singleton<TeamEditSceneManager>.Instance.teamSettingPanel;
	}

	/// <summary>A finger presses the slot, drags it and lifts it over the object, the touch's messages as NGUI delivers them.</summary>
	static void Drag(Component slot, GameObject over)
	{
		slot.SendMessage("OnPress", true);
		slot.SendMessage("OnDragStart");
		slot.gameObject.SendMessage("OnDrag", new Vector2(0f, 80f), SendMessageOptions.DontRequireReceiver);
		EngineHost.RunFrames(5);
		UICamera.hoveredObject = over;
		slot.SendMessage("OnDragEnd");
		slot.SendMessage("OnPress", false);
		EngineHost.RunFrames(30);
	}

	static long[] TeamOnScreen(TeamSettingPanel panel)
	{
		return panel.teamEditUnitItemListForAllEdit.Select(s => s.IsEmpty() ? 0 : s.GetUnitData().UniqueID).ToArray();
	}

	[Fact]
	public void DraggedSlotsSwapOrLeaveTheTeam()
	{
		TeamSettingPanel panel = TeamEditPanel();
		TeamEditUnitItemForAllEdit[] slots = panel.teamEditUnitItemListForAllEdit;

		// The leader dropped on another slot swaps the two, and the leader goes with its unit.
		Drag(slots[0], slots[2].gameObject);
		Assert.Equal(new long[] { 3, 2, 1, 0, 0 }, TeamOnScreen(panel));
		Assert.True(slots[2].IsLeader());
		// Dropped on the panel, not on a slot, the unit leaves the team.
		Drag(slots[1], panel.gameObject);
		Assert.Equal(new long[] { 3, 0, 1, 0, 0 }, TeamOnScreen(panel));
		Assert.True(slots[1].transform.FindChild("Container").gameObject.activeSelf);

		panel.closeButton.SendMessage("OnClick");
		EngineHost.RunFrames(60);
		GameObject.Find("TeamSaveButton").SendMessage("OnClick");
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevel == (int)Define.SceneIndex.LOBBY_SCENE, 600));
		Assert.Equal(new long[] { 3, 0, 1, 0, 0 }, User.GetMyTeam().myTeamUnitListByUniqueId);
		JObject team = (JObject)ServerPlayer["teams"][0];
		Assert.Equal(new long[] { 3, 0, 1, 0, 0 }, Enumerable.Range(1, 5).Select(i => (long)team["slot" + i]));
		Assert.Equal(3, (int)team["leader_slot"]);
	}

	[Fact]
	public void TeamLeftWhileALockedGroupIsShownIsStillSaved()
	{
		TeamSettingPanel panel = TeamEditPanel();
		panel.teamEditUnitItemListForAllEdit[3].SendMessage("OnClick");
		Item<TeamEditInventoryUnitItem>(panel, i => i.GetUnitData() != null && i.GetUnitData().UniqueID == 5).SendMessage("OnClick");
		EngineHost.RunFrames(90);
		panel.closeButton.SendMessage("OnClick");
		EngineHost.RunFrames(60);

		TeamEditMainPanel main = Singleton<TeamEditSceneManager>.Instance.teamEditmainPanel;
		main.groupSelectButtonGrid.transform.FindChild("2").gameObject.SendMessage("OnClick");
		EngineHost.RunFrames(2);
		Assert.True(main.GetCurrentSelectTeamItem().teamIndex >= User.TeamCapacity);
		GameObject.Find("TeamSaveButton").SendMessage("OnClick");
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevel == (int)Define.SceneIndex.LOBBY_SCENE, 600));
		Assert.Equal(5L, (long)ServerPlayer["teams"][0]["slot4"]);
		Assert.Equal(5, User.GetMyTeam().myTeamUnitListByUniqueId[3]);
	}

	[Fact]
	public void TheLastUnitOfATeamCannotBeDraggedOut()
	{
		TeamSettingPanel panel = TeamEditPanel();
		TeamEditUnitItemForAllEdit[] slots = panel.teamEditUnitItemListForAllEdit;

		Drag(slots[1], panel.gameObject);
		Drag(slots[2], panel.gameObject);
		Assert.Equal(new long[] { 1, 0, 0, 0, 0 }, TeamOnScreen(panel));
		Drag(slots[0], panel.gameObject);
		Assert.Equal(new long[] { 1, 0, 0, 0, 0 }, TeamOnScreen(panel));
		Assert.True(slots[0].transform.FindChild("Container").gameObject.activeSelf);
		Assert.Null(panel.GetCurrentChangeUnitBase());
	}

	/// <summary>The lobby's team panel, opened by its button.</summary>
	static TeamSettingPanel LobbyTeamPanel()
	{
		Host.PlayTo(Define.SceneIndex.LOBBY_SCENE);
		GameObject button = GameObject.Find("LobbyGroupButton");
		button.SendMessage("OnClick");
		EngineHost.RunFrames(10);
		return button.GetComponentInChildren<TeamSettingPanel>();
	}

	/// <summary>A unit's info, opened as a player holds its row in the team panel's inventory for half a second.</summary>
	static UnitInfoPanel HoldUnit(TeamSettingPanel panel, long uniqueId)
	{
		GameObject row = Item<TeamEditInventoryUnitItem>(panel, i => i.GetUnitData().UniqueID == uniqueId).gameObject;
		row.SendMessage("OnPress", true);
		EngineHost.RunFrames(20);
		row.SendMessage("OnPress", false);
		return Singleton<DialogManager>.Instance.GetDialog("UnitInfoPanelDlg").GetComponent<UnitInfoPanel>();
	}

	/// <summary>A team member's info, opened by the info button of its slot in the team panel.</summary>
	static UnitInfoPanel SlotInfo(TeamSettingPanel panel, int slot)
	{
		panel.teamEditUnitItemListForAllEdit[slot].transform.FindChild("Container/infoButton").gameObject.SendMessage("OnClick");
		return Singleton<DialogManager>.Instance.GetDialog("UnitInfoPanelDlg").GetComponent<UnitInfoPanel>();
	}

	[Fact]
	public void FusionUsesTheMaterialAndShowsTheResult()
	{
		TeamSettingPanel panel = LobbyTeamPanel();
		int coins = User.TotalCoin;
		SlotInfo(panel, 0);
		Player.Press("UnitInfoPanelDlg", "Levelup");
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevel == (int)Define.SceneIndex.COMBINE_UNIT_SCENE, 600));
		CombineUnitSceneManager manager = Singleton<CombineUnitSceneManager>.Instance;
		Assert.True(EngineHost.RunUntil(() => manager.GetCombineEventRate() == 50 && Item<InventoryUnitForCombine>(manager.mainPanel, i => true) != null, 300));

		// A unit in a team is marked equipped and cannot be taken as material.
		Item<InventoryUnitForCombine>(manager.mainPanel, i => i.GetUnitDataMain().UniqueID == 2).SendMessage("OnClick");
		Assert.Empty(manager.combineUnitContainer.GetCombineUnitDataList());
		// A row dragged onto a slot gives its unit; dragged again with none of it left, it changes nothing and stays.
		InventoryUnitForCombine row = Item<InventoryUnitForCombine>(manager.mainPanel, i => i.GetUnitDataMain().UniqueID == 4);
		Drag(row, manager.combineUnitContainer.combineUnitList[0].gameObject);
		Assert.Equal(4, manager.combineUnitContainer.GetCombineUnitDataList().Single().UniqueID);
		Drag(row, manager.combineUnitContainer.combineUnitList[2].gameObject);
		Assert.Equal(4, manager.combineUnitContainer.GetCombineUnitDataList().Single().UniqueID);
		Assert.True(row != null && row.selectMark.activeSelf);
		Assert.Equal("0", row.unitCountSet.transform.FindChild("Label").GetComponent<UILabel>().text);

		manager.mainPanel.combineButton.SendMessage("OnClick");
		// A touch on the fusion's animation skips to the result.
		Assert.True(EngineHost.RunUntil(() => manager.combineAnimationController.gameObject.activeSelf, 300));
		manager.combineAnimationController.SendMessage("OnClick");
		Assert.True(manager.combineResultPanel.gameObject.activeSelf);

		// Rare 1 gives 50, half the material's 80 exp adds 40, the combine event adds 50%: 135 exp, level 3, one special compose.
		PlayerUnitData unit = User.GetMyInventoryUnit(1);
		Assert.Equal(new[] { 135, 3, 1 }, new[] { unit.Exp, unit.Level, unit.SpecialComposeCount });
		Assert.Null(User.GetMyInventoryUnit(4));
		Assert.Null(ServerUnit(4));
		Assert.Equal(135, (int)ServerUnit(1)["exp"]);
		Assert.Equal(coins - 300, User.TotalCoin);
		Assert.Equal("Unit1001", manager.combineResultPanel.nameLabel.text);

		// The first touch on the result ends its count-up, the next closes it and the animation.
		manager.combineResultPanel.SendMessage("OnClick");
		Assert.True(manager.combineResultPanel.gameObject.activeSelf);
		manager.combineResultPanel.SendMessage("OnClick");
		Assert.False(manager.combineResultPanel.gameObject.activeSelf);
		Assert.False(manager.combineAnimationController.gameObject.activeSelf);
	}

	[Fact]
	public void SellingRemovesTheUnitAndPaysItsPrice()
	{
		TeamSettingPanel panel = LobbyTeamPanel();
		int coins = User.TotalCoin;
		// A unit in a team cannot be sold.
		Assert.False(SlotInfo(panel, 0).owakareButton_.collider2D.enabled);
		Player.Press("UnitInfoPanelDlg", "Close");
		Assert.True(EngineHost.RunUntil(() => Singleton<DialogManager>.Instance.GetDialog("UnitInfoPanelDlg") == null, 120));

		HoldUnit(panel, 5);
		Player.Press("UnitInfoPanelDlg", "Owakare");
		GameObject owakare = Singleton<DialogManager>.Instance.GetDialog("OwakarePanel");
		Assert.Equal("220", owakare.transform.FindChild("PriceLabel").GetComponent<UILabel>().text);
		owakare.transform.FindChild("YesButton").gameObject.SendMessage("OnClick");
		Assert.True(EngineHost.RunUntil(() => User.GetMyInventoryUnit(5) == null, 300));

		Assert.Equal(coins + 220, User.TotalCoin);
		Assert.Null(ServerUnit(5));
		Assert.True(EngineHost.RunUntil(() => Singleton<DialogManager>.Instance.GetDialog("UnitInfoPanelDlg") == null, 120));
	}

	static long[] InventoryOrder(TeamSettingPanel panel)
	{
		return panel.inventoryGrid.GetComponentsInChildren<TeamEditInventoryUnitItem>(true).Select(i => i.GetUnitData().UniqueID).ToArray();
	}

	[Fact]
	public void LobbyTeamPanelInventorySortsAndFilters()
	{
		TeamSettingPanel panel = LobbyTeamPanel();

		// By level (exp), highest first, then by unit id.
		Assert.Equal(new long[] { 4, 1, 2, 3, 5 }, InventoryOrder(panel));

		// The rarity sort applies at its tap, highest first; the sort button applies the filters (attack and range types only) and turns the order.
		Transform popup = panel.sortPanel.transform.FindChild("SortPopup");
		foreach (string toggle in new[] { "Sort0", "Filter1", "Filter2", "Filter4", "Filter5", "sortbutton" })
		{
			popup.FindChild(toggle).gameObject.SendMessage("OnClick");
		}
		EngineHost.RunFrames(10);
		Assert.Equal(new long[] { 1, 4, 3 }, InventoryOrder(panel));

		// All filters on again: every unit is listed, highest rarity first again.
		popup.FindChild("FilterAllButton").gameObject.SendMessage("OnClick");
		popup.FindChild("sortbutton").gameObject.SendMessage("OnClick");
		EngineHost.RunFrames(10);
		Assert.Equal(new long[] { 3, 5, 1, 4, 2 }, InventoryOrder(panel));
	}

	[Fact]
	public void GroupButtonShowsTheNextGroupWhichCoinsUnlock()
	{
		TeamEditMainPanel main = TeamEdit();
		int coins = User.TotalCoin;

		main.groupSelectButtonGrid.transform.FindChild("2").gameObject.SendMessage("OnClick");
		EngineHost.RunFrames(2);
		Assert.Equal(1, main.GetCurrentSelectTeamItem().teamIndex);
		GameObject.Find("UnlockButton").SendMessage("OnClick");
		Player.Press("DefaultYesNo", "Yes");
		Assert.True(EngineHost.RunUntil(() => NetworkProcesser.GetSendInfoCount() == 0, 300));
		Assert.Equal(coins - ScCommValuse.newTeamPrice_, User.TotalCoin);
		Assert.Equal(2, User.TeamCapacity);
		Assert.Equal(2, ServerPlayer["teams"].Count());
	}

	[Fact]
	public void UnitInfoFrameTapPlaysTheUnitsNextMotion()
	{
		UnitInfoPanel info = HoldUnit(LobbyTeamPanel(), 5);
		Assert.True(EngineHost.RunUntil(() => info.unitParentTrans.GetComponentInChildren<AnimationController>() != null, 300));
		AnimationController unit = info.unitParentTrans.GetComponentInChildren<AnimationController>();

		info.charaBox_.SendMessage("OnClick");
		Assert.Equal(AnimationController.AnimationCharacter.run, unit.animationCharacter);
	}

	[Fact]
	public void AUnitModelWithNoBundleIsAnsweredEmptyEachTimeItIsAskedFor()
	{
		Host.PlayTo(Define.SceneIndex.LOBBY_SCENE);
		// The server lists no bundle for unit 1007; the info panels take an empty answer as "not loaded".
		System.Collections.Generic.List<int> answers = new System.Collections.Generic.List<int>();
		Singleton<PrefabManager>.Instance.GetUnitPrefabAsyncLoad(1007, prefabs => answers.Add(prefabs.Count));
		Singleton<PrefabManager>.Instance.GetUnitPrefabAsyncLoad(1007, prefabs => answers.Add(prefabs.Count));
		EngineHost.RunFrames(5);
		Assert.Equal(new[] { 0, 0 }, answers);
	}
}
