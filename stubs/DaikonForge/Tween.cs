// Stands in for the DaikonForge.Tween plug-in (Tween<T>, easing, loop types); replacement: tweens really run over frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DaikonForge.Tween
{
	public delegate float TweenEasingCallback(float time);

	public enum TweenLoopType
	{
		None,
		PingPong
	}

	public static class TweenEasingFunctions
	{
		public static float Linear(float t)
		{
			return t;
		}

		public static float EaseOutBack(float t)
		{
			const float s = 1.70158f;
			t -= 1f;
			return t * t * ((s + 1f) * t + s) + 1f;
		}

		public static float Bounce(float t)
		{
			const float k = 7.5625f;
			if (t < 1f / 2.75f)
				return k * t * t;
			if (t < 2f / 2.75f) {
				t -= 1.5f / 2.75f;
				return k * t * t + 0.75f;
			}
			if (t < 2.5f / 2.75f) {
				t -= 2.25f / 2.75f;
				return k * t * t + 0.9375f;
			}
			t -= 2.625f / 2.75f;
			return k * t * t + 0.984375f;
		}
	}

	interface IRunningTween
	{
		bool TimeScaleIndependent { get; }
		// Returns false when the tween has ended.
		bool Step(float deltaTime);
	}

	public class Tween<T> : IRunningTween
	{
		T start_;
		T end_;
		bool hasStart_;
		float duration_ = 1f;
		TweenLoopType loopType_ = TweenLoopType.None;
		TweenEasingCallback easing_ = TweenEasingFunctions.Linear;
		bool timeScaleIndependent_;
		Action<T> execute_;

		// Set when the tween is bound to a property of an engine object.
		UnityEngine.Object target_;
		Func<T> getter_;
		Action<T> setter_;

		float elapsed_;
		bool reverse_;
		bool playing_;

		public Tween()
		{
		}

		internal Tween(UnityEngine.Object target, Func<T> getter, Action<T> setter)
		{
			target_ = target;
			getter_ = getter;
			setter_ = setter;
		}

		public bool TimeScaleIndependent { get { return timeScaleIndependent_; } }

		public Tween<T> SetStartValue(T value)
		{
			start_ = value;
			hasStart_ = true;
			return this;
		}

		public Tween<T> SetEndValue(T value)
		{
			end_ = value;
			return this;
		}

		public Tween<T> SetDuration(float seconds)
		{
			duration_ = seconds;
			return this;
		}

		public Tween<T> SetLoopType(TweenLoopType loopType)
		{
			loopType_ = loopType;
			return this;
		}

		public Tween<T> SetEasing(TweenEasingCallback easing)
		{
			easing_ = easing ?? TweenEasingFunctions.Linear;
			return this;
		}

		public Tween<T> SetIsTimeScaleIndependent(bool independent)
		{
			timeScaleIndependent_ = independent;
			return this;
		}

		public Tween<T> OnExecute(Action<T> callback)
		{
			execute_ = callback;
			return this;
		}

		public Tween<T> Play()
		{
			if (!hasStart_ && getter_ != null && !TargetGone())
				start_ = getter_();
			elapsed_ = 0f;
			reverse_ = false;
			playing_ = true;
			TweenRunner.Add(this);
			Apply(0f);
			return this;
		}

		public Tween<T> Stop()
		{
			playing_ = false;
			TweenRunner.Remove(this);
			return this;
		}

		public void Release()
		{
			Stop();
			execute_ = null;
			getter_ = null;
			setter_ = null;
			target_ = null;
		}

		bool TargetGone()
		{
			return getter_ != null && target_ == null;
		}

		public bool Step(float deltaTime)
		{
			if (!playing_)
				return false;
			if (TargetGone()) {
				playing_ = false;
				return false;
			}
			elapsed_ += deltaTime;
			if (duration_ <= 0f || elapsed_ >= duration_) {
				if (loopType_ == TweenLoopType.None) {
					Apply(1f);
					playing_ = false;
					return false;
				}
				elapsed_ = duration_ > 0f ? elapsed_ % duration_ : 0f;
				if (loopType_ == TweenLoopType.PingPong)
					reverse_ = !reverse_;
			}
			Apply(duration_ > 0f ? elapsed_ / duration_ : 0f);
			return true;
		}

		void Apply(float time)
		{
			float t = easing_(time);
			T value = reverse_ ? Lerp(end_, start_, t) : Lerp(start_, end_, t);
			if (setter_ != null && !TargetGone())
				setter_(value);
			if (execute_ != null)
				execute_(value);
		}

		static T Lerp(T a, T b, float t)
		{
			if (typeof(T) == typeof(float)) {
				float x = (float)(object)a, y = (float)(object)b;
				return (T)(object)(x + (y - x) * t);
			}
			if (typeof(T) == typeof(Vector3)) {
				Vector3 x = (Vector3)(object)a, y = (Vector3)(object)b;
				return (T)(object)(x + (y - x) * t);
			}
			// Only float and Vector3 are interpolated in this stub, and any other T throws when
			// the tween is applied. The plug-in also tweens types such as Color and Vector2.
			throw new NotSupportedException("Tween<" + typeof(T).Name + ">");
		}
	}

	// Drives every playing tween once a frame; one instance, created on first use and kept across scenes.
	class TweenRunner : MonoBehaviour
	{
		static TweenRunner instance_;
		readonly List<IRunningTween> tweens_ = new List<IRunningTween>();

		internal static void Add(IRunningTween tween)
		{
			if (instance_ == null) {
				GameObject go = new GameObject("DaikonForge.TweenRunner");
				UnityEngine.Object.DontDestroyOnLoad(go);
				instance_ = go.AddComponent<TweenRunner>();
			}
			if (!instance_.tweens_.Contains(tween))
				instance_.tweens_.Add(tween);
		}

		internal static void Remove(IRunningTween tween)
		{
			if (instance_ != null)
				instance_.tweens_.Remove(tween);
		}

		void Update()
		{
			foreach (IRunningTween tween in tweens_.ToArray()) {
				if (!tween.Step(tween.TimeScaleIndependent ? Time.unscaledDeltaTime : Time.deltaTime))
					tweens_.Remove(tween);
			}
		}
	}
}

namespace DaikonForge.Tween.Tweenables
{
	// Named by a using line, nothing in it is used; an empty namespace is not visible from another assembly.
	internal static class NamespaceMarker
	{
	}
}
