// NGUI replacement: UICenterOnChild, brings one child of a scrolled grid to the centre of the panel (replacement).
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	private GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	protected virtual void Start() { Recenter(); }

	// Centres on the active child nearest the panel's centre.
	public void Recenter()
	{
		UIScrollView view = NGUITools.FindInParents<UIScrollView>(gameObject);
		Transform closest = null;
		float best = float.MaxValue;
		Vector3 center = PanelCenter(view);
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			float d = (t.position - center).sqrMagnitude;
			if (d < best) { best = d; closest = t; }
		}
		if (closest != null) CenterOn(closest);
	}

	public void CenterOn(Transform target)
	{
		if (target == null) return;
		mCenteredObject = target.gameObject;
		UIScrollView view = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (view == null || view.panel == null) return;
		Transform pt = view.panel.transform;
		Vector3 offset = pt.InverseTransformPoint(target.position) - pt.InverseTransformPoint(PanelCenter(view));
		offset.z = 0f;
		// The panel moves at once in this stub, unlike NGUI's UICenterOnChild, which springs it
		// there over several frames.
		view.MoveRelative(new Vector3(-offset.x, -offset.y, 0f));
	}

	private Vector3 PanelCenter(UIScrollView view)
	{
		if (view == null || view.panel == null) return transform.position;
		Vector3[] c = view.panel.worldCorners;
		return (c[0] + c[2]) * 0.5f;
	}
}
