// Stands in for UnityEngine.Transform (replacement: a real hierarchy with local and world position, rotation and scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// World position, rotation and lossy scale are recomputed on every read by walking up parent_,
	/// and changing the parent keeps children_ and EngineLoop.roots in step, so each transform is
	/// listed exactly once.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform parent_;
		internal readonly List<Transform> children_ = new List<Transform>();

		public Vector3 localPosition { get; set; } = new Vector3(0f, 0f, 0f);
		public Quaternion localRotation { get; set; } = new Quaternion(0f, 0f, 0f, 1f);
		public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

		internal Transform() { }

		public Transform parent
		{
			get { return parent_; }
			set { Reparent(value, true); }
		}

		internal void Reparent(Transform parent, bool worldPositionStays)
		{
			if (parent_ == parent) return;
			for (Transform p = parent; p != null; p = p.parent_)
				if (p == this) return;
			GameObject go = gameObject_;
			bool was = go.activeInHierarchy;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (parent_ != null) parent_.children_.Remove(this);
			else EngineLoop.roots.Remove(go);
			parent_ = parent;
			if (parent != null) parent.children_.Add(this);
			else if (go.inScene_) EngineLoop.roots.Add(go);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = parent == null ? new Vector3(1f, 1f, 1f) : parent.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			EngineLoop.ActiveChanged(go, was);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parent_ != null) t = t.parent_;
				return t;
			}
		}

		public int childCount { get { return children_.Count; } }

		/// <summary>
		/// An index out of range throws List's ArgumentOutOfRangeException here, where Unity throws
		/// a UnityException for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index)
		{
			return children_[index];
		}

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.children_)
				{
					if (c.gameObject_.name == part)
					{
						found = c;
						break;
					}
				}
				if (found == null) return null;
				t = found;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public IEnumerator GetEnumerator()
		{
			return children_.ToArray().GetEnumerator();
		}

		public Vector3 position
		{
			get { return parent_ == null ? localPosition : parent_.TransformPoint(localPosition); }
			set { localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parent_ == null ? localRotation : parent_.rotation * localRotation; }
			set { localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return parent_ == null ? localScale : Vector3.Scale(parent_.lossyScale, localScale); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 v = localRotation * Vector3.Scale(localScale, point) + localPosition;
			return parent_ == null ? v : parent_.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 v = parent_ == null ? point : parent_.InverseTransformPoint(point);
			v = Quaternion.Inverse(localRotation) * (v - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}
	}
}
