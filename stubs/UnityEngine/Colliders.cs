// Stands in for UnityEngine's colliders and Rigidbody2D (plain stand-ins: hold their settings; a body only moves at its velocity, with no forces or collisions;
// two 2D boxes, one on a body, that begin to overlap send OnTriggerEnter2D).
using System.Collections.Generic;
using System.Linq;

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

		// The boxes in the world: centred on their objects, sized by size and the objects' scale.
		internal bool Overlaps(BoxCollider2D other)
		{
			Vector3 a = transform.position, b = other.transform.position, sa = transform.lossyScale, sb = other.transform.lossyScale;
			return Mathf.Abs(a.x - b.x) * 2f < Mathf.Abs(size_.x * sa.x) + Mathf.Abs(other.size_.x * sb.x)
				&& Mathf.Abs(a.y - b.y) * 2f < Mathf.Abs(size_.y * sa.y) + Mathf.Abs(other.size_.y * sb.y);
		}
	}

	public class Rigidbody2D : Component
	{
		static readonly List<Rigidbody2D> bodies_ = new List<Rigidbody2D>();
		static HashSet<(BoxCollider2D, BoxCollider2D)> touching_ = new HashSet<(BoxCollider2D, BoxCollider2D)>();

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

		// The enabled 2D box of a body on an active object and another enabled one on another active object: on the frame their
		// boxes begin to overlap, OnTriggerEnter2D(the other) goes to both objects, once.
		internal static void Touch()
		{
			HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			List<(BoxCollider2D, BoxCollider2D)> entered = new List<(BoxCollider2D, BoxCollider2D)>();
			List<BoxCollider2D> boxes = null;
			foreach (Rigidbody2D b in bodies_.ToArray())
			{
				BoxCollider2D mine = Live(b) ? b.GetComponent<BoxCollider2D>() : null;
				if (mine == null || !Live(mine)) continue;
				boxes = boxes ?? EngineLoop.AllSceneObjects().SelectMany(go => go.components_.OfType<BoxCollider2D>()).Where(Live).ToList();
				foreach (BoxCollider2D other in boxes)
				{
					// A pair of two bodies is met from both sides.
					if (other.gameObject_ == mine.gameObject_ || now.Contains((other, mine)) || !mine.Overlaps(other)) continue;
					now.Add((mine, other));
					if (!touching_.Contains((mine, other)) && !touching_.Contains((other, mine))) entered.Add((mine, other));
				}
			}
			touching_ = now;
			foreach ((BoxCollider2D a, BoxCollider2D c) in entered)
			{
				EngineLoop.SendMessage(a.gameObject_, "OnTriggerEnter2D", c, true, false);
				EngineLoop.SendMessage(c.gameObject_, "OnTriggerEnter2D", a, true, false);
			}
		}

		static bool Live(Component c)
		{
			Behaviour b = c as Behaviour;
			return !c.destroyed_ && c.gameObject_ != null && c.gameObject_.inScene_ && c.gameObject_.activeInHierarchy && (b == null || b.enabled_);
		}
	}
}
