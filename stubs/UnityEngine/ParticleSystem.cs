// Stands in for UnityEngine.ParticleSystem (plain stand-in: holds its settings, emits nothing).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		float startSize_ = 1f;
		float startLifetime_ = 5f;
		float emissionRate_ = 10f;
		Color startColor_ = Color.white;

		public float startSize { get { return startSize_; } set { startSize_ = value; } }
		public float startLifetime { get { return startLifetime_; } set { startLifetime_ = value; } }
		public float emissionRate { get { return emissionRate_; } set { emissionRate_ = value; } }
		public Color startColor { get { return startColor_; } set { startColor_ = value; } }

		public void Play() { }

		public void Stop() { }

		// No particle is ever alive here.
		public bool IsAlive(bool withChildren) { return false; }
	}
}
