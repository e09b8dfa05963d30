// NGUI replacement: UIWidget, a rectangle of the UI holding color, alpha, size and depth; nothing is drawn (replacement).
using UnityEngine;

/// <summary>
/// Unlike NGUI, this widget has no pivot, so SetRect, UpdateAnchors and worldCorners all treat the
/// transform as the widget's centre.
/// </summary>
public class UIWidget : UIRect
{
	public enum AspectRatioSource
	{
		Free,
		BasedOnWidth,
		BasedOnHeight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	[SerializeField] protected AspectRatioSource mKeepAspectRatio = AspectRatioSource.Free;
	public float aspectRatio = 1f;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public AspectRatioSource keepAspectRatio
	{
		get { return mKeepAspectRatio; }
		set
		{
			mKeepAspectRatio = value;
			if (value != AspectRatioSource.Free && mHeight > 0) aspectRatio = (float)mWidth / mHeight;
		}
	}

	public int width
	{
		get { return mWidth; }
		set
		{
			mWidth = Mathf.Max(value, 2);
			if (mKeepAspectRatio == AspectRatioSource.BasedOnWidth && aspectRatio > 0f) mHeight = Mathf.Max(Mathf.RoundToInt(mWidth / aspectRatio), 2);
		}
	}

	public int height
	{
		get { return mHeight; }
		set
		{
			mHeight = Mathf.Max(value, 2);
			if (mKeepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = Mathf.Max(Mathf.RoundToInt(mHeight * aspectRatio), 2);
		}
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	// The widget is centred on its transform.
	public override Vector3[] worldCorners
	{
		get
		{
			float x = mWidth * 0.5f, y = mHeight * 0.5f;
			Transform t = transform;
			return new Vector3[]
			{
				t.TransformPoint(new Vector3(-x, -y, 0f)),
				t.TransformPoint(new Vector3(-x, y, 0f)),
				t.TransformPoint(new Vector3(x, y, 0f)),
				t.TransformPoint(new Vector3(x, -y, 0f)),
			};
		}
	}

	// Places the widget's bottom-left corner at (x, y) of the parent space with the given size;
	// the anchors that have a target are moved to match.
	public void SetRect(float x, float y, float width, float height)
	{
		int w = Mathf.Max(Mathf.RoundToInt(width), 2);
		int h = Mathf.Max(Mathf.RoundToInt(height), 2);
		Vector3 pos = transform.localPosition;
		pos.x = x + w * 0.5f;
		pos.y = y + h * 0.5f;
		transform.localPosition = pos;
		mWidth = w;
		mHeight = h;
		if (leftAnchor.target != null) leftAnchor.absolute = Mathf.RoundToInt(x - AnchorBase(leftAnchor, true));
		if (rightAnchor.target != null) rightAnchor.absolute = Mathf.RoundToInt(x + w - AnchorBase(rightAnchor, true));
		if (bottomAnchor.target != null) bottomAnchor.absolute = Mathf.RoundToInt(y - AnchorBase(bottomAnchor, false));
		if (topAnchor.target != null) topAnchor.absolute = Mathf.RoundToInt(y + h - AnchorBase(topAnchor, false));
	}

	// Moves and sizes the widget from its anchors; a side with no target stays where it is.
	public override void UpdateAnchors()
	{
		if (!isAnchored) return;
		Vector3 pos = transform.localPosition;
		float left = pos.x - mWidth * 0.5f, right = pos.x + mWidth * 0.5f;
		float bottom = pos.y - mHeight * 0.5f, top = pos.y + mHeight * 0.5f;
		if (leftAnchor.target != null) left = AnchorBase(leftAnchor, true) + leftAnchor.absolute;
		if (rightAnchor.target != null) right = AnchorBase(rightAnchor, true) + rightAnchor.absolute;
		if (bottomAnchor.target != null) bottom = AnchorBase(bottomAnchor, false) + bottomAnchor.absolute;
		if (topAnchor.target != null) top = AnchorBase(topAnchor, false) + topAnchor.absolute;
		mWidth = Mathf.Max(Mathf.RoundToInt(right - left), 2);
		mHeight = Mathf.Max(Mathf.RoundToInt(top - bottom), 2);
		pos.x = (left + right) * 0.5f;
		pos.y = (bottom + top) * 0.5f;
		transform.localPosition = pos;
	}

	/// <summary>
	/// Empty here; NGUI's base version rounds the local position to whole pixels and resets the
	/// scale to one.
	/// </summary>
	public virtual void MakePixelPerfect() { }
}
