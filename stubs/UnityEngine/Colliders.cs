// Stands in for UnityEngine's colliders and Rigidbody2D (plain stand-ins: hold their settings; a body only moves at its velocity, with no forces or collisions).
using System.Collections.Generic;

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
		static readonly List<Rigidbody2D> bodies_ = new List<Rigidbody2D>();

		public Vector2 velocity { get; set; }

		public Rigidbody2D() { bodies_.Add(this); }

		// Each frame a body in the scene moves its object by velocity * deltaTime.
		internal static void Step()
		{
			bodies_.RemoveAll(b => b.destroyed_);
			foreach (Rigidbody2D b in bodies_.ToArray())
			{
				GameObject go = b.gameObject_;
				if (go == null || !go.inScene_ || !go.activeInHierarchy || b.velocity == Vector2.zero) continue;
				go.transform.position += (Vector3)b.velocity * Time.deltaTime;
			}
		}
	}
}
