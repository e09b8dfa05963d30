// Stands in for UnityEngine.Input, Touch, TouchPhase and KeyCode (replacement: nothing is pressed unless a test or the example sets it).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		D = 100
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static Touch[] touches_ = new Touch[0];
		static Vector3 mousePosition_;
		static readonly HashSet<KeyCode> keysDown_ = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysUp_ = new HashSet<KeyCode>();

		public static Touch[] touches { get { return (Touch[])touches_.Clone(); } }
		public static int touchCount { get { return touches_.Length; } }
		public static Vector3 mousePosition { get { return mousePosition_; } }

		public static bool GetKeyDown(KeyCode key) { return keysDown_.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp_.Contains(key); }

		// Setters for a test or the example; each call replaces what was set before.
		public static void SetTouches(params Touch[] touches) { touches_ = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }

		public static void SetMousePosition(Vector3 position) { mousePosition_ = position; }

		public static void SetKeysDown(params KeyCode[] keys) { Replace(keysDown_, keys); }

		public static void SetKeysUp(params KeyCode[] keys) { Replace(keysUp_, keys); }

		// Releases everything (no touches, no keys, mouse at the origin).
		public static void Clear()
		{
			touches_ = new Touch[0];
			mousePosition_ = Vector3.zero;
			keysDown_.Clear();
			keysUp_.Clear();
		}

		static void Replace(HashSet<KeyCode> set, KeyCode[] keys)
		{
			set.Clear();
			if (keys != null) set.UnionWith(keys);
		}
	}
}
