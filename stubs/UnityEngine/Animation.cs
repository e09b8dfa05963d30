// Stands in for UnityEngine.Animation and AnimationClip (plain stand-ins: remember what plays, animate nothing).
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; internal set; }
	}

	public class Animation : Behaviour
	{
		string playing_;

		public AnimationClip clip { get; set; }

		public bool isPlaying { get { return playing_ != null; } }

		public bool Play()
		{
			playing_ = clip != null ? clip.name ?? string.Empty : string.Empty;
			return true;
		}

		public bool Play(string animation)
		{
			playing_ = animation ?? string.Empty;
			return true;
		}

		public bool IsPlaying(string name) { return playing_ != null && playing_ == name; }

		public void Stop() { playing_ = null; }
	}
}
