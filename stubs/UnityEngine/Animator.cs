// Stands in for UnityEngine.Animator (plain stand-in: animates nothing; a state's normalizedTime runs with Time.time over a nominal one-second clip).
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public float normalizedTime { get; internal set; }
	}

	public class Animator : Behaviour
	{
		float speed_ = 1f;
		float stateTime_;
		float lastTime_ = -1f;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public float speed { get { return speed_; } set { Advance(); speed_ = value; } }

		public void Play(string stateName)
		{
			lastTime_ = Time.time;
			stateTime_ = 0f;
		}

		// Parameters drive nothing here, so they are not kept.
		public void SetTrigger(string name) { }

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
	}
}
