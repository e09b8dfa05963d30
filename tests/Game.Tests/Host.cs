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
				server_ = new GameServer.Server();
				server_.Start(GameServer.Server.SettingPort());
			}
			return server_;
		}
	}

	public static void Fresh()
	{
		EngineHost.Reset();
		System.IO.Directory.Delete(Application.persistentDataPath, true);
		Server.Reset();
		SceneTable.Register();
	}
}
