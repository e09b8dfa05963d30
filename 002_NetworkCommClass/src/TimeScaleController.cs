// The game's missing TimeScaleController, rewritten from its callers: a replacement.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps one time scale per reason (key), e.g. "dialog", "battle_pause", "tutorial". The game runs
/// at the product of the base scale and every keyed scale, so time stays stopped while any key
/// holds 0, and each key is lifted only by restoring that key.
/// </summary>
public static class TimeScaleController
{
	static Dictionary<string, float> scaleList_ = new Dictionary<string, float>();
	static float baseScale_ = 1.0f;

	// Adding a key that is already held replaces its scale.
	public static void AddTimeScale( string key, float scale )
	{
		scaleList_[ key ] = scale;
		Apply();
	}

	// A key that is not held is ignored.
	public static void RestoreTimeScale( string key )
	{
		scaleList_.Remove( key );
		Apply();
	}

	// Drops every key and runs at the given scale; used before leaving for the title scene.
	public static void ForceSetTimeScale( float scale )
	{
		scaleList_.Clear();
		baseScale_ = scale;
		Apply();
	}

	public static float GetTimeScale()
	{
		float scale = baseScale_;
		foreach( float keyScale in scaleList_.Values )
		{
			scale *= keyScale;
		}
		return scale;
	}

	static void Apply()
	{
		Time.timeScale = GetTimeScale();
	}
}
