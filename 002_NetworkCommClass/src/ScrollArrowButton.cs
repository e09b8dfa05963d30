/*
 * Shows, hides and drives one arrow button for a horizontal NGUI scroll view. Every frame, Update
 * checks whether the first (LEFT) or last (RIGHT) grid child is more than half the panel's view
 * width from the panel centre; if so, it enables the collider and shows the arrow at half alpha,
 * and otherwise hides it. OnClick asks the grid's UICenterOnChild to centre the neighbouring
 * child.
 */
using UnityEngine;

public class ScrollArrowButton : MonoBehaviour
{
	public enum DIRECTION
	{
		LEFT,
		RIGHT,
	}

	public UIGrid grid_;
	public UIScrollView scrollView_;
	public DIRECTION dir;

	void Update()
	{
		// With an empty grid the arrow is hidden once; the enabled check keeps this from repeating
		// every frame.
		if( grid_.transform.childCount == 0 )
		{
			if( collider2D.enabled )
			{
				GetComponent<UIButtonColor>().enabled = false;
				collider2D.enabled = false;
				GetComponent<UIWidget>().alpha = 0.0f;
			}
			return;
		}

		// 横方向の時
		if( dir == DIRECTION.LEFT )
		{
			Vector3[] corners = scrollView_.panel.worldCorners;
			// World corners 0 and 2 are opposite corners, so their midpoint is the panel centre.
			Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
			// Half the view width. The panel centre is taken into the first child's local space:
			// with a 400-wide view, a centre 250 to the child's right exceeds 200, so the child
			// lies past the left edge and the arrow is shown.
			float panelWidth = scrollView_.panel.GetViewSize().x * 0.5f;

			// Left
			if( grid_.transform.GetChild(0).InverseTransformPoint( panelCenter ).x > panelWidth )
			{
				// 左にスクロールできる時
				if( !collider2D.enabled )
				{
					collider2D.enabled = true;
					GetComponent<UIWidget>().alpha = 0.5f;
				}
			}
			else
			{
				if( collider2D.enabled )
				{
					collider2D.enabled = false;
					GetComponent<UIWidget>().alpha = 0.0f;
				}
			}
		}
		else
		{
			// 横方向の時
			Vector3[] corners = scrollView_.panel.worldCorners;
			Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
			float panelWidth = scrollView_.panel.GetViewSize().x * 0.5f;

			// Right
			if( Mathf.Abs( grid_.transform.GetChild( grid_.transform.childCount - 1 ).InverseTransformPoint( panelCenter ).x ) > panelWidth )
			{
				// 右にスクロールできる時
				if( !collider2D.enabled )
				{
					collider2D.enabled = true;
					GetComponent<UIWidget>().alpha = 0.5f;
				}
			}
			else
			{
				if( collider2D.enabled )
				{
					collider2D.enabled = false;
					GetComponent<UIWidget>().alpha = 0.0f;
				}
			}
		}
	}

	// Clickしたら
	void OnClick()
	{
		// LEFT acts only once the scroll view has moved left of 0, and steps to the child before
		// the centred one; at index 0 nothing happens.
		if( dir == DIRECTION.LEFT )
		{
			// スクロールポジション
			if( scrollView_.transform.localPosition.x < 0 )
			{
				// 指定してあったら、徐々にずらす
				UICenterOnChild center = grid_.GetComponent<UICenterOnChild>();
				if( center != null )
				{
					// 回す
					for( int i = 0; i < grid_.transform.childCount; ++i )
					{
						// Index 
						if( grid_.transform.GetChild(i) == center.centeredObject.transform )
						{
							if( i > 0 )
							{
								center.CenterOn( grid_.transform.GetChild(i - 1) );
							}
							break;
						}
					}
				}
			}
		}
		else
		{
			// スクロールポジション
			if( scrollView_.transform.localPosition.x > -( grid_.cellWidth * (grid_.transform.childCount-1) ) )
			{
				// 指定してあったら、徐々にずらす
				UICenterOnChild center = grid_.GetComponent<UICenterOnChild>();
				// RIGHT acts only while x is above -(cellWidth × (childCount-1)); for example,
				// cellWidth 200 with 4 children gives -600. It steps to the child after the
				// centred one, never past the last.
				if( center != null )
				{
					// 回す
					for( int i = 0; i < grid_.transform.childCount; ++i )
					{
						// Index 
						if( grid_.transform.GetChild(i) == center.centeredObject.transform )
						{
							if( i < (grid_.transform.childCount - 1) )
							{
								center.CenterOn( grid_.transform.GetChild(i + 1) );
							}
							break;
						}
					}
				}
			}
		}
    }
}
