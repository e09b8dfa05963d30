// Stands in for UnityEngine.Input, Touch, TouchPhase and KeyCode (plain stand-in: nothing is pressed).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3
	}

	public enum KeyCode
	{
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
		/// <summary>
		/// Never filled here, unlike Unity's live input.
		/// </summary>
		static Touch[] touches_ = new Touch[0];
		static Vector3 mousePosition_;
		static readonly HashSet<KeyCode> keysDown_ = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysUp_ = new HashSet<KeyCode>();

		public static Touch[] touches { get { return (Touch[])touches_.Clone(); } }
		public static int touchCount { get { return touches_.Length; } }
		public static Vector3 mousePosition { get { return mousePosition_; } }

		public static bool GetKeyDown(KeyCode key) { return keysDown_.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp_.Contains(key); }
	}
}
