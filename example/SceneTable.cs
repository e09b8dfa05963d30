using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scenes, which are not written: each build index gets its main script(s) on a root GameObject.
/// An entry is "Script field=view ...": the named fields get the shipped view (Resources path) in place
/// of a blank placeholder. Scripts are named, not referenced, so a script left out of the build leaves
/// its scene empty.
/// </summary>
public static class SceneTable
{
	static readonly Dictionary<string, string[]> scripts_ = new Dictionary<string, string[]>
	{
		{ "Opening", new[] { "OpenningSceneMain", "TutorialManager" } },
		{ "TITLE_SCENE", new[] { "TitleSceneMainPanel screenButton_=SceneViews/Title/ScreenButton webViewerUIOrin_=Prefabs/WebViewUI", "ServerTimeChecker" } },
		{ "ENTRY_SCENE", new[] { "EntryMain unitPrefab_=SceneViews/Entry/MiniGame startButtonController=SceneViews/Entry/StartButton", "Camera" } },
		{ "NOTICE_SCENE", new[] { "NoticeMain dailyBonusUI_=SceneViews/Notice/DailyBonusPanel noticeUI_=SceneViews/Notice/NoticePanel" } },
		{ "LOBBY_SCENE", new[] { "LobbyMainPanel" } },
		{ "BATTLE_LOBBY_SCENE", new[] { "BattleLobbySceneManager" } },
		{ "BATTLE_LOADING_SCENE", new[] { "BattleLoadingMain" } },
		{ "BATTLE_SCENE", new[] { "GameManager", "PlayerController", "EnemyController" } },
		{ "BATTLE_RESULT_SCENE", new[] { "BattleResultMainPanel" } },
		{ "COMBINE_UNIT_SCENE", new[] { "CombineUnitSceneManager", "CombineUnitMainPanel" } },
		{ "GACHA_RESULT_SCENE", new[] { "GachaResultMainPanel" } },
		{ "RAID_SCENE", new[] { "RaidMainPanel" } },
		{ "EVENT_STAGE_SCENE", new[] { "EventStageMainPanel" } },
		{ "ENDLESS_BATTLE_LOBBY_SCENE", new[] { "EndlessBattleLobbySceneManager", "EndlessBattleLobbyMain" } },
		{ "PVP_BATTLE_LOBBY_SCENE", new[] { "PvpBattleLobbySceneManager" } },
		{ "GACHA_SHOP_SCENE", new[] { "GachaShopMainPanel" } },
		{ "FRIEND_SCENE", new[] { "FriendMainPanel" } },
		{ "UPGRADE_SCENE", new[] { "UpgradeSceneMainPanel" } },
		{ "COLLECTION_SCENE", new[] { "CollectionPanel" } },
		{ "TREASURE_SCENE", new[] { "TreasureMainPanel" } },
		{ "TeamEditScene", new[] { "TeamEditSceneManager", "TeamEditMainPanel" } },
	};

	public static void Register()
	{
		EngineHost.ClearScenes();
		EngineHost.RegisterScene(0, "Opening", () => Build(scripts_["Opening"]));
		foreach (Define.SceneIndex scene in Enum.GetValues(typeof(Define.SceneIndex)))
		{
			// The team edit scene is checked by its name in the code.
			string name = scene == Define.SceneIndex.TEAM_EDIT_SCENE ? "TeamEditScene" : scene.ToString();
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
			Type type = typeof(Define).Assembly.GetType(parts[0]) ?? typeof(GameObject).Assembly.GetType("UnityEngine." + parts[0]);
			if (type == null)
			{
				Debug.LogWarning("scene script not in the build: " + parts[0]);
				continue;
			}
			Dictionary<string, string> views = new Dictionary<string, string>();
			for (int i = 1; i < parts.Length; i++)
			{
				string[] view = parts[i].Split('=');
				views[view[0]] = view[1];
			}
			EngineHost.AddSceneObject(type, parts[0], views);
		}
	}
}
