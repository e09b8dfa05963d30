using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scenes, which are not written: each build index gets its main script(s) on a root GameObject.
/// Scripts are named, not referenced, so a script left out of the build leaves its scene empty.
/// </summary>
public static class SceneTable
{
	static readonly Dictionary<string, string[]> scripts_ = new Dictionary<string, string[]>
	{
		{ "TITLE_SCENE", new[] { "TitleSceneMainPanel", "ServerTimeChecker" } },
		{ "ENTRY_SCENE", new[] { "EntryMain" } },
		{ "NOTICE_SCENE", new[] { "NoticeMain" } },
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
	};

	public static void Register()
	{
		EngineHost.ClearScenes();
		EngineHost.RegisterScene(0, "Opening", () => Build(new[] { "OpenningSceneMain" }));
		foreach (Define.SceneIndex scene in Enum.GetValues(typeof(Define.SceneIndex)))
		{
			string[] names;
			if (scripts_.TryGetValue(scene.ToString(), out names))
			{
				EngineHost.RegisterScene((int)scene, scene.ToString(), () => Build(names));
			}
		}
	}

	static void Build(string[] names)
	{
		foreach (string name in names)
		{
			Type type = typeof(Define).Assembly.GetType(name);
			if (type == null)
			{
				Debug.LogWarning("scene script not in the build: " + name);
				continue;
			}
			EngineHost.AddSceneObject(type, name);
		}
	}
}
