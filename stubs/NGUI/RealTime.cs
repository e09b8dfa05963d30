// NGUI replacement: RealTime, time that ignores Time.timeScale (replacement).
using UnityEngine;

public static class RealTime
{
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
