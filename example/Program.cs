using System;
using UnityEngine;

/// <summary>
/// Starts the game as the engine would: registers the scenes, loads the first one and runs frames,
/// printing the game's log, until the flow reaches the lobby (and a few seconds in it) or the frame limit.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		int maxFrames = args.Length > 0 ? int.Parse(args[0]) : 3000;
		GameServer.Server server = new GameServer.Server();
		server.Start(GameServer.Server.SettingPort());
		SceneTable.Register();
		EngineHost.LoadFirstScene();
		EngineHost.RunUntil(() =>
		{
			Player.Act();
			return Application.loadedLevel == (int)Define.SceneIndex.LOBBY_SCENE;
		}, maxFrames);
		// A few seconds in the lobby, for its chain of requests (gifts, raids, friends, events).
		EngineHost.RunFrames(150);
		Console.WriteLine("stopped in scene " + Application.loadedLevelName + " after " + Time.frameCount + " frames");
		server.Stop();
		return 0;
	}
}
