// Stands in for the SmartBeat crash-report plug-in (class SmartBeat in namespace SmartBeat); plain stand-in: keeps what was enabled and logs it.
using UnityEngine;

namespace SmartBeat
{
	public static class SmartBeat
	{
		public static bool Enabled { get; private set; }
		public static bool ScreenshotEnabled { get; private set; }
		public static bool LogEnabled { get; private set; }
		public static string DebugLogTag { get; private set; }
		public static string LogRedirectTag { get; private set; }

		/// <summary>
		/// The appKey is ignored here and no crash reporting starts; only the flag is kept.
		/// </summary>
		public static void init(string appKey, bool enabled)
		{
			Enabled = enabled;
			Debug.Log("SmartBeat.init: enabled " + enabled);
		}

		public static void enableScreenshot()
		{
			ScreenshotEnabled = true;
			Debug.Log("SmartBeat.enableScreenshot");
		}

		public static void enableLog()
		{
			LogEnabled = true;
			Debug.Log("SmartBeat.enableLog");
		}

		public static void enableDebugLog(string logTag)
		{
			DebugLogTag = logTag;
			Debug.Log("SmartBeat.enableDebugLog: " + logTag);
		}

		public static void enableLogRedirect(string logTag)
		{
			LogRedirectTag = logTag;
			Debug.Log("SmartBeat.enableLogRedirect: " + logTag);
		}

		public static void onPause(bool paused)
		{
		}
	}
}
