// Stands in for UnityEngine.AnimationCurve and Keyframe (replacement: linear interpolation between keys).
namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, keys here carry no tangents, so a curve cannot bend between keys.
	/// </summary>
	public struct Keyframe
	{
		public float time;
		public float value;
	}

	public class AnimationCurve
	{
		Keyframe[] keys_;

		public AnimationCurve(params Keyframe[] keys)
		{
			keys_ = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
			System.Array.Sort(keys_, (a, b) => a.time.CompareTo(b.time));
		}

		public Keyframe[] keys
		{
			get { return (Keyframe[])keys_.Clone(); }
		}

		public float Evaluate(float time)
		{
			if (keys_.Length == 0) return 0f;
			if (time <= keys_[0].time) return keys_[0].value;
			for (int i = 1; i < keys_.Length; i++) {
				if (time <= keys_[i].time) {
					Keyframe a = keys_[i - 1];
					Keyframe b = keys_[i];
					float span = b.time - a.time;
					if (span <= 0f) return b.value;
					return a.value + (b.value - a.value) * ((time - a.time) / span);
				}
			}
			return keys_[keys_.Length - 1].value;
		}
	}
}
