// Stands in for UnityEngine.Time (replacement: a fixed 1/30 s frame step scaled by timeScale; real time from a wall clock).
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameStep = 1f / 30f;
		static readonly Stopwatch clock_ = Stopwatch.StartNew();
		static float timeScale_ = 1f;

		internal static float time_;
		internal static int frameCount_;

		public static float time { get { return time_; } }
		public static float deltaTime { get { return FrameStep * timeScale_; } }
		public static float unscaledDeltaTime { get { return FrameStep; } }
		public static float realtimeSinceStartup { get { return (float)clock_.Elapsed.TotalSeconds; } }
		public static int frameCount { get { return frameCount_; } }

		public static float timeScale
		{
			get { return timeScale_; }
			set { timeScale_ = value < 0f ? 0f : value; }
		}
	}
}
