// Stands in for UnityEngine.Object (replacement: names, ids, Unity-style null, Instantiate/Destroy/Find do the real work).
using System;

namespace UnityEngine
{
	public class Object
	{
		static int nextId_;
		internal int id_ = System.Threading.Interlocked.Increment(ref nextId_);
		internal bool destroyed_;
		string name_ = "";

		public virtual string name
		{
			get { return name_; }
			set { name_ = value; }
		}

		public HideFlags hideFlags { get; set; }

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}

		public override int GetHashCode()
		{
			return id_;
		}

		internal static bool Alive(Object o)
		{
			return (object)o != null && !o.destroyed_;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aLive = Alive(a), bLive = Alive(b);
			if (!aLive && !bLive) return (object)a == null || (object)b == null || ReferenceEquals(a, b);
			if (!aLive || !bLive) return false;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return Alive(o);
		}

		internal Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.id_ = System.Threading.Interlocked.Increment(ref nextId_);
			copy.destroyed_ = false;
			return copy;
		}

		public static Object Instantiate(Object original)
		{
			return EngineCopy.Instantiate(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return EngineCopy.Instantiate(original, position, rotation);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (Alive(obj)) EngineLoop.ScheduleDestroy(obj, t);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (Alive(obj)) EngineLoop.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			Component c = target as Component;
			if (go == null && c != null) go = c.gameObject;
			// For a child object or a component on one, this stub keeps the child's whole root
			// tree across loads. Unity accepts only root GameObjects and warns for any other.
			if (go != null) go.transform.root.gameObject.keep_ = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			return EngineLoop.FindObjectOfType(type);
		}
	}
}
