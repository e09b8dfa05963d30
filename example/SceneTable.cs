/*
 * Builds each scene from a table of text rows. Register clears the host's scenes and binds index 0
 * to the "Opening" row. It then binds each Define.SceneIndex value whose name has a row to a
 * lambda that runs Build on that row when invoked. Build turns a "view:" entry into a copy of a
 * Resources asset. It resolves any other entry to a type by name and hands it, with its
 * field=value pairs, to EngineHost.AddSceneObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scenes, which are not written: each build index gets its main script(s) on a root GameObject.
/// An entry is "Script field=view ...": the named fields get the shipped view (Resources path) in place
/// of a blank placeholder; an entry "view:<path>" is a copy of a shipped view as a root object. Scripts
/// are named, not referenced, so a script left out of the build leaves its scene empty.
/// </summary>
public static class SceneTable
{
	/// <summary>
	/// Keys are the scene names Register looks up, and each entry is one root object. Tokens are
	/// split on single spaces, so neither a type name nor a path may contain a space. Build keeps
	/// text after '=' as written, "prefab:" or "scene:" prefix included.
	/// </summary>
	static readonly Dictionary<string, string[]> scripts_ = new Dictionary<string, string[]>
	{
		{ "Opening", new[] { "OpenningSceneMain", "view:SceneViews/Tutorial/TutorialManager", "GCMManager", "SmartBeat.SmartBeatBehaviour",
			"PropertyManager coinDisplayOb_=prefab:SceneViews/Opening/CoinDisplay sealDisplayOb_=prefab:SceneViews/Opening/SealDisplay heartDisplayOb_=prefab:SceneViews/Opening/HeartDisplay"
			+ " raidHeartDisplayOb_=prefab:SceneViews/Opening/HeartDisplay clearTicketDisplayOb_=prefab:SceneViews/Opening/ClearTicketDisplay" } },
		{ "TITLE_SCENE", new[] { "view:SceneViews/Title/TitleSceneMainPanel", "view:Dialog/TitleSceneInfomationDlg", "ServerTimeChecker" } },
		{ "ENTRY_SCENE", new[] { "view:SceneViews/Entry/EntryMain", "Camera" } },
		{ "NOTICE_SCENE", new[] { "NoticeMain dailyBonusUI_=SceneViews/Notice/DailyBonusPanel noticeUI_=SceneViews/Notice/NoticePanel" } },
		{ "LOBBY_SCENE", new[] { "view:SceneViews/Lobby/Property", "view:SceneViews/Lobby/LobbyMainPanel", "ServerTimeChecker", "MapPaths",
			"MapManager cameraController=scene:CameraController", "PhotoFrameManager cameraController_=scene:CameraController photoFramePrefab_=SceneViews/Lobby/PhotoFrame",
			"StagesMapManager StagePrefab=SceneViews/Lobby/Stage photoFrameManager_=scene:PhotoFrameManager" } },
		{ "BATTLE_LOBBY_SCENE", new[] { "view:SceneViews/BattleLobby/BattleLobby" } },
		{ "BATTLE_LOADING_SCENE", new[] { "BattleLoadingMain" } },
		{ "BATTLE_SCENE", new[] { "view:SceneViews/Battle/CameraController", "view:SceneViews/Battle/UnitPool", "view:SceneViews/Battle/OtherPool",
			"GameManager resultAnimation_=SceneViews/Battle/ResultAnimation pauseDlg_=SceneViews/Battle/PauseDlg backgroundManager=prefab:AB/Prefab/Etc/Stage", "view:SceneViews/Battle/UIRoot",
			"PlayerController leaderSkillButton=SceneViews/Battle/LeaderSkillButton unitSpawnButtonGrid_=scene:BottomButtonList" } },
		{ "BATTLE_RESULT_SCENE", new[] { "view:SceneViews/BattleResult/BattleResultPanel" } },
		{ "COMBINE_UNIT_SCENE", new[] { "CombineUnitSceneManager mainPanel=SceneViews/CombineUnit/Main combineUnitContainer=SceneViews/CombineUnit/Main combineResultPanel=SceneViews/CombineUnit/Main combineAnimationController=SceneViews/CombineUnit/Main", "view:SceneViews/CombineUnit/Property", "view:SceneViews/BackButton" } },
		{ "GACHA_RESULT_SCENE", new[] { "view:SceneViews/Gacha/ResultMainPanel" } },
		{ "RAID_SCENE", new[] { "view:SceneViews/Raid/RaidMainPanel", "view:SceneViews/BackButton" } },
		{ "EVENT_STAGE_SCENE", new[] { "EventStageMainPanel stepItemOrigin_=SceneViews/EventStage/StepItem stepItemGridOb_=SceneViews/EventStage/StepGrid", "view:SceneViews/BackButton" } },
		{ "ENDLESS_BATTLE_LOBBY_SCENE", new[] { "EndlessBattleLobbySceneManager helperPanel=SceneViews/BattleLobby/HelperPanel battleStartButton=SceneViews/Endless/StartButton",
			"view:SceneViews/Endless/EndlessBattleLobbyMain", "view:SceneViews/Endless/Property", "view:SceneViews/BackButton" } },
		{ "PVP_BATTLE_LOBBY_SCENE", new[] { "view:SceneViews/Pvp/PvpBattleLobbySceneManager", "PvpBattleTeamScrollPanel pvpBattleItemPrefab_=SceneViews/Pvp/FriendItem uiGrid_=SceneViews/ScrollGrid", "view:SceneViews/Pvp/Property", "view:SceneViews/BackButton" } },
		{ "GACHA_SHOP_SCENE", new[] { "view:SceneViews/Gacha/MainPanel", "view:SceneViews/Gacha/Property", "view:SceneViews/BackButton" } },
		{ "FRIEND_SCENE", new[] { "FriendMainPanel friendScrollViewPanel_=SceneViews/Friend/FriendPanel", "FriendInviteMessagePanel mainPanel_=scene:FriendMainPanel inviteScrollItem_=prefab:SceneViews/Friend/RequestFriendScrollItem", "view:SceneViews/Friend/FriendCodePanel", "view:SceneViews/Friend/FacebookFriendInvitePanel", "view:SceneViews/BackButton" } },
		{ "UPGRADE_SCENE", new[] { "view:SceneViews/Upgrade/Property", "view:SceneViews/Upgrade/UpgradeSceneMainPanel", "view:SceneViews/BackButton" } },
		{ "COLLECTION_SCENE", new[] { "CollectionPanel collectUnitItemPrefab_=SceneViews/Collection/UnitItem collectScrollItemPrefab_=SceneViews/Collection/ScrollItem collectionPackageGrid_=SceneViews/Collection/PackageGrid", "view:SceneViews/BackButton" } },
		{ "TREASURE_SCENE", new[] { "TreasureMainPanel bigTreasureItemPrefab_=SceneViews/Treasure/BigTreasureItem itemGrid_=SceneViews/Treasure/ItemGrid", "view:SceneViews/BackButton" } },
		{ "TeamEditScene", new[] { "TeamEditSceneManager teamEditmainPanel=SceneViews/TeamEdit/MainPanel teamSettingPanel=Prefabs/Team/TeamSettingPanel", "view:SceneViews/TeamEdit/Property", "view:SceneViews/BackButton" } },
	};

	public static void Register()
	{
		EngineHost.ClearScenes();
		EngineHost.RegisterScene(0, "Opening", () => Build(scripts_["Opening"]));
		// A SceneIndex value with no row in the table is skipped, and its index gets no builder.
		foreach (Define.SceneIndex scene in Enum.GetValues(typeof(Define.SceneIndex)))
		{
			// The team edit scene is checked by its name in the code.
			string name = scene == Define.SceneIndex.TEAM_EDIT_SCENE ? "TeamEditScene" : scene.ToString();
			// This is declared inside the loop so that each lambda captures its own array. A
			// variable outside the loop would leave every lambda with the last scene's entries.
			string[] entries;
			if (scripts_.TryGetValue(name, out entries))
			{
				EngineHost.RegisterScene((int)scene, name, () => Build(entries));
			}
		}
	}

	static void Build(string[] entries)
	{
		foreach (string entry in entries)
		{
			string[] parts = entry.Split(' ');
			// A "view:" entry takes no field tokens. The text after the five-character prefix is
			// the Resources path.
			if (parts[0].StartsWith("view:"))
			{
				// A scene object that no script entry holds (a tagged panel, buttons with their values set): a copy of the shipped view.
				GameObject view = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(parts[0].Substring(5)));
				// Unity names an instantiated copy "<name>(Clone)", and stripping that leaves the
				// root object with the asset's own name.
				view.name = view.name.Replace("(Clone)", string.Empty);
				continue;
			}
			// Game types are tried first in the assembly holding Define, then in Unity's engine
			// assembly under "UnityEngine.". So "Camera" becomes UnityEngine.Camera, and a
			// namespaced type such as "SmartBeat.SmartBeatBehaviour" is written in full.
			// Assembly.GetType returns null rather than throwing.
			Type type = typeof(Define).Assembly.GetType(parts[0]) ?? typeof(GameObject).Assembly.GetType("UnityEngine." + parts[0]);
			if (type == null)
			{
				// The scene's remaining entries are still built.
				Debug.LogWarning("scene script not in the build: " + parts[0]);
				continue;
			}
			Dictionary<string, string> views = new Dictionary<string, string>();
			for (int i = 1; i < parts.Length; i++)
			{
				// Every token after the first must be name=value. A token without '=' makes
				// view[1] throw, text after a second '=' is dropped, and a repeated name keeps its
				// last value.
				string[] view = parts[i].Split('=');
				views[view[0]] = view[1];
			}
			// For "NoticeMain dailyBonusUI_=SceneViews/Notice/DailyBonusPanel
			// noticeUI_=SceneViews/Notice/NoticePanel" this passes NoticeMain and a map of those
			// two field names to their paths.
			EngineHost.AddSceneObject(type, parts[0], views);
		}
	}
}
