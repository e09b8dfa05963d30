// NGUI replacement: UIPanel, a group of widgets with depth, sorting order, alpha and a clip region; keeps the list of live panels (replacement).
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	public static List<UIPanel> list = new List<UIPanel>();

	[SerializeField] private int mDepth = 0;
	[SerializeField] private int mSortingOrder = 0;
	[SerializeField] private float mAlpha = 1f;
	[SerializeField] private Vector4 mClipRange = new Vector4(0f, 0f, 0f, 0f);
	[SerializeField] private Vector2 mClipOffset = new Vector2(0f, 0f);

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int sortingOrder
	{
		get { return mSortingOrder; }
		set { mSortingOrder = value; }
	}

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	// Centre x, y and size z, w of the clip area in the panel's space; a zero size means the screen.
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	public Vector2 GetViewSize()
	{
		if (mClipRange.z > 0f && mClipRange.w > 0f) return new Vector2(mClipRange.z, mClipRange.w);
		return new Vector2(Screen.width, Screen.height);
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector2 size = GetViewSize();
			float x0 = mClipOffset.x + mClipRange.x - size.x * 0.5f;
			float y0 = mClipOffset.y + mClipRange.y - size.y * 0.5f;
			float x1 = x0 + size.x;
			float y1 = y0 + size.y;
			Transform t = transform;
			return new Vector3[]
			{
				t.TransformPoint(new Vector3(x0, y0, 0f)),
				t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y0, 0f)),
			};
		}
	}

	protected virtual void OnEnable()
	{
		if (!list.Contains(this)) list.Add(this);
	}

	protected virtual void OnDisable()
	{
		list.Remove(this);
	}
}
