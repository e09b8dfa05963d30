// NGUI replacement: UIRect, the base of widgets and panels: alpha and the four side anchors (replacement).
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	// One side's anchor: the side sits at `relative` of the way across the target's rect, plus `absolute` units.
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;

		public AnchorPoint(float relative) { this.relative = relative; }
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public abstract float alpha { get; set; }

	// Corners in world space: bottom-left, top-left, top-right, bottom-right.
	public abstract Vector3[] worldCorners { get; }

	public bool isAnchored
	{
		get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; }
	}

	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		Transform t = go != null ? go.transform : null;
		leftAnchor.target = t; leftAnchor.relative = 0f; leftAnchor.absolute = left;
		bottomAnchor.target = t; bottomAnchor.relative = 0f; bottomAnchor.absolute = bottom;
		rightAnchor.target = t; rightAnchor.relative = 1f; rightAnchor.absolute = right;
		topAnchor.target = t; topAnchor.relative = 1f; topAnchor.absolute = top;
		UpdateAnchors();
	}

	public virtual void UpdateAnchors() { }

	// The target's corners in this object's parent space; a target that is not a UIRect is a point.
	protected Vector3[] TargetCorners(Transform target)
	{
		UIRect rect = target.GetComponent<UIRect>();
		Vector3[] corners = rect != null ? rect.worldCorners : new Vector3[] { target.position, target.position, target.position, target.position };
		Transform parent = transform.parent;
		Vector3[] result = new Vector3[4];
		for (int i = 0; i < 4; ++i) result[i] = parent != null ? parent.InverseTransformPoint(corners[i]) : corners[i];
		return result;
	}

	// Where the anchor's side lies before its absolute offset, along x or y of the parent space.
	protected float AnchorBase(AnchorPoint anchor, bool horizontal)
	{
		Vector3[] c = TargetCorners(anchor.target);
		return horizontal ? Mathf.Lerp(c[0].x, c[2].x, anchor.relative) : Mathf.Lerp(c[0].y, c[2].y, anchor.relative);
	}
}
