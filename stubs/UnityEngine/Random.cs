// Stands in for UnityEngine.Random (replacement: a seedable generator).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng_ = new System.Random();
		static readonly object lock_ = new object();

		// max is excluded; min is returned when max <= min.
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			lock (lock_) { return rng_.Next(min, max); }
		}

		// max is included.
		public static float Range(float min, float max)
		{
			float t;
			lock (lock_) { t = (float)(rng_.Next(0, 16777217) / 16777216.0); }
			return min + (max - min) * t;
		}
	}
}
