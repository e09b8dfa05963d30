// Stands in for UnityEngine.AudioSource (plain stand-in: holds its settings; plays no sound, counts as playing until Stop).
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		float volume_ = 1f;
		bool playing_;

		public AudioClip clip { get; set; }
		public float volume { get { return volume_; } set { volume_ = Mathf.Clamp01(value); } }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float time { get; set; }

		public bool isPlaying { get { return playing_; } }

		public void Play()
		{
			time = 0f;
			playing_ = clip != null;
		}

		public void Stop() { playing_ = false; }
	}
}
