// Stands in for UnityEngine.Debug (replacement: writes to the console; Quiet silences it).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Not in Unity: true drops all output.
		/// </summary>
		public static bool Quiet;

		static void Write(string prefix, object message)
		{
			if (!Quiet) Console.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
		}

		public static void Log(object message) { Write("[Log] ", message); }
		public static void LogWarning(object message) { Write("[Warning] ", message); }
		public static void LogError(object message) { Write("[Error] ", message); }
		public static void LogException(Exception exception) { Write("[Exception] ", exception); }
	}
}
