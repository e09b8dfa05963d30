// NGUI replacement: UIScrollView, moves its panel's content; there is no dragging input here (replacement).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	[System.NonSerialized] private UIPanel mPanel;
	[System.NonSerialized] private bool mStartKept;
	[System.NonSerialized] private Vector3 mStartPosition;
	[System.NonSerialized] private Vector2 mStartOffset;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	protected virtual void Awake() { KeepStart(); }

	private void KeepStart()
	{
		if (mStartKept) return;
		mStartKept = true;
		mStartPosition = transform.localPosition;
		mStartOffset = panel != null ? panel.clipOffset : Vector2.zero;
	}

	// Moves the content by `relative`; the clip region moves the other way so it stays on screen.
	public void MoveRelative(Vector3 relative)
	{
		KeepStart();
		transform.localPosition = transform.localPosition + relative;
		if (panel != null) panel.clipOffset = new Vector2(panel.clipOffset.x - relative.x, panel.clipOffset.y - relative.y);
	}

	// Back to where the content started.
	public void ResetPosition()
	{
		KeepStart();
		transform.localPosition = mStartPosition;
		if (panel != null) panel.clipOffset = mStartOffset;
	}

	// Scroll bars are not drawn, so there is nothing to bring up to date.
	public void UpdatePosition() { }
}
