/*
 * Widens the scroll view's panel clip region to the screen width in UI units at start, then writes
 * that width back in any frame where something has changed it.
 */
using UnityEngine;

public class AutoScrollPanelFixToScreenWidth : MonoBehaviour
{
	private void Start()
	{
		this.view = base.GetComponent<UIScrollView>();
		Vector4 baseClipRegion = this.view.panel.baseClipRegion;
		// Converts screen pixels to UI units through the root's manualHeight, for example
		// 1920x1080 with manualHeight 640 gives 1920*640/1080*0.995 ≈ 1132.1.
		baseClipRegion.z = (float)Screen.width * ((float)NGUITools.GetRoot(base.gameObject).GetComponent<UIRoot>().manualHeight / (float)Screen.height) * 0.995f;
		this.width = baseClipRegion.z;
		this.view.panel.baseClipRegion = baseClipRegion;
	}

	private void Update()
	{
		if (this.view.panel.baseClipRegion.z != this.width)
		{
			Vector4 baseClipRegion = this.view.panel.baseClipRegion;
			baseClipRegion.z = this.width;
			this.view.panel.baseClipRegion = baseClipRegion;
			UnityEngine.Debug.Log("force setting one more");
		}
	}

	private UIScrollView view;

	private float width;
}
