// Stands in for UnityEngine.Application (replacement: LoadLevel through the host's scene table, run folders; Quit and OpenURL are logged).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static int loadedLevel { get { return EngineLoop.loadedLevel; } }
		public static string loadedLevelName { get { return EngineLoop.loadedLevelName; } }

		public static void LoadLevel(int index)
		{
			EngineLoop.RequestLoad(index);
		}

		public static string persistentDataPath { get { return RunFolder("persistent"); } }
		public static string dataPath { get { return RunFolder("data"); } }

		static string RunFolder(string name)
		{
			string path = Path.Combine(Directory.GetCurrentDirectory(), "run", name);
			Directory.CreateDirectory(path);
			return path;
		}

		/// <summary>
		/// Always Android in this stub, unlike Unity, which reports the platform it actually runs
		/// on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static int targetFrameRate { get; set; } = -1;

		public static void Quit()
		{
			Console.WriteLine("[Application] Quit");
			EngineLoop.Broadcast("OnApplicationQuit", null, false);
		}

		public static void OpenURL(string url)
		{
			// Only logged in this stub; Unity opens the URL.
			Console.WriteLine("[Application] OpenURL " + url);
		}
	}
}
