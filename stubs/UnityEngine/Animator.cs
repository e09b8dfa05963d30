// Stands in for UnityEngine.Animator (plain stand-in: animates nothing; a state's normalizedTime runs with Time.time over a nominal one-second clip,
// and the clip events a view lists for a state are sent to the object when the state plays, as an animation clip's events would be).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public float normalizedTime { get; internal set; }
	}

	public class Animator : Behaviour
	{
		// One event of a state's clip: functionName is sent to the object time seconds after the state starts.
		[Serializable]
		public class ClipEvent
		{
			public string state;
			public float time;
			public string functionName;
		}

		static readonly List<Animator> playing_ = new List<Animator>();

		float speed_ = 1f;
		float stateTime_;
		float lastTime_ = -1f;
		public List<ClipEvent> clipEvents = new List<ClipEvent>();
		readonly List<ClipEvent> pending_ = new List<ClipEvent>();
		float clipTime_;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public float speed { get { return speed_; } set { Advance(); speed_ = value; } }

		public void Play(string stateName)
		{
			lastTime_ = Time.time;
			stateTime_ = 0f;
			Enter(stateName);
		}

		// A trigger moves to the state of that name.
		public void SetTrigger(string name) { Enter(name); }

		public void ResetTrigger(string name) { }

		public void SetFloat(string name, float value) { }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Advance();
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.normalizedTime = stateTime_;
			return info;
		}

		void Advance()
		{
			float now = Time.time;
			if (lastTime_ >= 0f && enabled) stateTime_ += (now - lastTime_) * speed_;
			lastTime_ = now;
		}

		// Entering a state drops the events the previous state had not reached yet.
		void Enter(string state)
		{
			pending_.Clear();
			clipTime_ = 0f;
			foreach (ClipEvent e in clipEvents)
				if (e.state == state) pending_.Add(e);
			if (pending_.Count > 0 && !playing_.Contains(this)) playing_.Add(this);
		}

		// Each frame the clips of playing states advance by deltaTime * speed and send the events they pass.
		internal static void Step()
		{
			foreach (Animator a in playing_.ToArray())
			{
				GameObject go = a.gameObject_;
				if (a.destroyed_ || go == null || a.pending_.Count == 0)
				{
					playing_.Remove(a);
					continue;
				}
				if (!go.inScene_ || !go.activeInHierarchy || !a.enabled) continue;
				a.clipTime_ += Time.deltaTime * a.speed_;
				foreach (ClipEvent e in a.pending_.ToArray())
				{
					if (e.time > a.clipTime_ || !a.pending_.Contains(e)) continue;
					a.pending_.Remove(e);
					go.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
