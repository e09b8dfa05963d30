// Stands in for UnityEngine.Component and UnityEngine.Behaviour (replacement: forwards to the GameObject; enabled fires OnEnable/OnDisable).
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObject_;

		public GameObject gameObject { get { return gameObject_; } }
		public Transform transform { get { return gameObject_ == null ? null : gameObject_.transform; } }

		public override string name
		{
			get { return gameObject_ == null ? base.name : gameObject_.name; }
			set { if (gameObject_ == null) base.name = value; else gameObject_.name = value; }
		}

		public T GetComponent<T>() { return gameObject_.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject_.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject_.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject_.GetComponentsInChildren<T>(includeInactive); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public void SendMessage(string methodName) { gameObject_.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject_.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		internal bool enabled_ = true;

		public bool enabled
		{
			get { return enabled_; }
			set
			{
				if (enabled_ == value) return;
				enabled_ = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb.awoken_ && !destroyed_ && gameObject_ != null && gameObject_.activeInHierarchy)
					EngineLoop.Call(mb, value ? "OnEnable" : "OnDisable");
			}
		}
	}
}
