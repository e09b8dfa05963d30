using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Puts the engine stand-in and the server's stand-in back to a fresh start with the example's scene table.</summary>
static class Host
{
	static GameServer.Server server_;

	public static GameServer.Server Server
	{
		get
		{
			if (server_ == null)
			{
				// A free local port, written into the network setting that each fresh start loads.
				System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
				probe.Start();
				int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				server_ = new GameServer.Server();
				server_.Start(port);
			}
			return server_;
		}
	}

	/// <summary>A fresh start of the app: the engine, its files, the game's static state and the server's data.</summary>
	public static void Fresh()
	{
		EngineHost.Reset();
		System.IO.Directory.Delete(Application.persistentDataPath, true);
		Static<TitleSceneMainPanel>("bLoginComplete_", false);
		Static<ServerTimeChecker>("bSetFirstTime_", false);
		Static<NetworkProcesser>("bMaintenace_", false);
		Static<NetworkProcesser>("retryKey_", string.Empty);
		Static<NetworkProcesser>("retryCountForConnectionError_", 0);
		Static<TeamEditInventoryUnitItem>("clickTermTimer_", 0f);
		Static<NetworkSetting>("inst_", null);
		NetworkSetting.Data.appUrl_ = Server.BaseUrl;
		NetworkSetting.Data.resUrl_ = Server.BaseUrl;
		((System.Collections.IDictionary)typeof(NetworkProcesser).GetField("sendInfoList_", Any).GetValue(null)).Clear();
		Server.Reset();
		// A fresh device: no push, no held purchase, and no handler of an earlier start on the plug-ins' static events.
		Prime31.GoogleCloudMessaging.TestRegistrationId = null;
		((System.Collections.IList)typeof(GoogleIAB).GetField("held_", Any).GetValue(null)).Clear();
		foreach (Type plugin in new[] { typeof(GoogleIABManager), typeof(Prime31.GoogleCloudMessagingManager) })
		{
			foreach (FieldInfo f in plugin.GetFields(Any)) { if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null); }
		}
		SceneTable.Register();
	}

	const BindingFlags Any = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

	static void Static<T>(string field, object value)
	{
		typeof(T).GetField(field, Any).SetValue(null, value);
	}

	/// <summary>Runs frames with the example's player tapping, until done or the frame limit.</summary>
	public static bool Play(Func<bool> done, int frames = 3000)
	{
		return EngineHost.RunUntil(() =>
		{
			Player.Act();
			return done();
		}, frames);
	}

	/// <summary>From a fresh start to the given scene, the player registering and tapping through.</summary>
	public static void PlayTo(Define.SceneIndex scene)
	{
		Fresh();
		EngineHost.LoadFirstScene();
		Assert.True(Play(() => Application.loadedLevel == (int)scene), "did not reach " + scene + ", stopped in " + Application.loadedLevelName);
	}
}
