// Stands in for UnityEngine's colliders and Rigidbody2D (plain stand-ins: hold their settings, simulate nothing).
namespace UnityEngine
{
	public class Collider : Component
	{
		bool enabled_ = true;

		public bool enabled { get { return enabled_; } set { enabled_ = value; } }
	}

	public class BoxCollider : Collider
	{
		Vector3 size_ = Vector3.one;

		public Vector3 size { get { return size_; } set { size_ = value; } }
		public Vector3 center { get; set; }
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
		Vector2 size_ = Vector2.one;

		public Vector2 size { get { return size_; } set { size_ = value; } }
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
	}
}
