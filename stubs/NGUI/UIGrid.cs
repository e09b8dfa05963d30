// NGUI replacement: UIGrid, places its children in cells of cellWidth x cellHeight (replacement).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = false;

	[System.NonSerialized] private bool mReposition = false;

	// Setting it lays the grid out again in the next Update.
	public bool repositionNow
	{
		set { if (value) mReposition = true; }
	}

	protected virtual void Start() { Reposition(); }

	protected virtual void Update()
	{
		if (!mReposition) return;
		mReposition = false;
		Reposition();
	}

	// The children in grid order (active ones only when hideInactive is set).
	public List<Transform> GetChildList()
	{
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
		}
		switch (sorting)
		{
			case Sorting.Alphabetic: Sort(list, (a, b) => string.CompareOrdinal(a.name, b.name)); break;
			case Sorting.Horizontal: Sort(list, (a, b) => a.localPosition.x.CompareTo(b.localPosition.x)); break;
			case Sorting.Vertical: Sort(list, (a, b) => b.localPosition.y.CompareTo(a.localPosition.y)); break;
		}
		return list;
	}

	// A stable sort, so children that compare equal keep their order.
	private static void Sort(List<Transform> list, System.Comparison<Transform> cmp)
	{
		for (int i = 1; i < list.Count; ++i)
			for (int j = i; j > 0 && cmp(list[j - 1], list[j]) > 0; --j)
			{
				Transform tmp = list[j];
				list[j] = list[j - 1];
				list[j - 1] = tmp;
			}
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index >= 0 && index < list.Count ? list[index] : null;
	}

	// Only active children take a cell.
	public void Reposition()
	{
		List<Transform> list = GetChildList();
		list.RemoveAll(t => !t.gameObject.activeSelf);
		for (int i = 0; i < list.Count; ++i)
		{
			int x = maxPerLine > 0 ? i % maxPerLine : i;
			int y = maxPerLine > 0 ? i / maxPerLine : 0;
			Vector3 pos = list[i].localPosition;
			if (arrangement == Arrangement.Horizontal) { pos.x = cellWidth * x; pos.y = -cellHeight * y; }
			else { pos.x = cellWidth * y; pos.y = -cellHeight * x; }
			list[i].localPosition = pos;
		}
	}
}
