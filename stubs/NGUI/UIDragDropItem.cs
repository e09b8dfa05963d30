// NGUI replacement: UIDragDropItem, an item that can be dragged and dropped; the game's items override its steps. The touch's OnDragStart begins the drag, its OnDragEnd drops it on UICamera.hoveredObject; with cloneOnDrag the copy is dragged and gets the touch's later messages (replacement).
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	public bool cloneOnDrag = false;

	[System.NonSerialized] protected Transform mTrans;
	[System.NonSerialized] protected Transform mParent;
	[System.NonSerialized] protected bool mDragging = false;
	[System.NonSerialized] private bool mIsClone = false;
	[System.NonSerialized] private UIDragDropItem mClone;

	protected virtual void Start()
	{
		mTrans = transform;
	}

	// The touch's drag began on this item.
	protected virtual void OnDragStart()
	{
		StartDragging();
	}

	// The finger was lifted: the item is dropped on the object under it.
	protected virtual void OnDragEnd()
	{
		UIDragDropItem clone = mClone;
		mClone = null;
		if (clone != null)
		{
			clone.OnDragEnd();
			return;
		}
		if (!mDragging) return;
		mDragging = false;
		OnDragDropRelease(UICamera.hoveredObject);
	}

	protected virtual void StartDragging()
	{
		if (mDragging) return;
		if (cloneOnDrag)
		{
			GameObject clone = NGUITools.AddChild(transform.parent != null ? transform.parent.gameObject : null, gameObject);
			clone.transform.position = transform.position;
			UIDragDropItem item = clone.GetComponent<UIDragDropItem>();
			item.cloneOnDrag = false;
			item.mIsClone = true;
			item.mTrans = clone.transform;
			item.mDragging = true;
			mClone = item;
			item.OnDragDropStart();
		}
		else
		{
			mDragging = true;
			OnDragDropStart();
		}
	}

	protected virtual void OnDragDropStart()
	{
		mDragging = true;
		if (mTrans == null) mTrans = transform;
		mParent = mTrans.parent;
	}

	// Back under the parent it had when the drag began, and that parent's grid is laid out again.
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		mDragging = false;
		if (mIsClone)
		{
			Destroy(gameObject);
			return;
		}
		if (mTrans == null) mTrans = transform;
		if (mParent != null && mTrans.parent != mParent) mTrans.parent = mParent;
		UIGrid grid = mParent != null ? mParent.GetComponent<UIGrid>() : null;
		if (grid != null) grid.repositionNow = true;
	}
}
