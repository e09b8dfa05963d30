/*
 * Attaches an effect's child sprites to a unit. ChainUnit parents this object under the unit's
 * centerAnimation child at 1.5 scale and shifts every child's sorting order so the highest equals
 * the unit's minimum depth. It also moves the children to the unit's sorting layer and scales each
 * to about 1.2 times the unit sprite size, never below 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class MasterUnitEffect : MonoBehaviour
{

	private Unit unitObject_;

	private void Start()
	{

	}

	/// <summary>
	/// 유닛에 이펙트 부착
	/// </summary>
	/// <param name="unit"></param>
	public void ChainUnit( Unit unit )
	{
		unitObject_ = unit;

		List<SpriteRenderer> renderers = new List<SpriteRenderer>();
		int maxDepth = -1000;
		for( int i = 0; i < transform.childCount; i++ )
		{
			SpriteRenderer renderer = transform.GetChild( i ).GetComponent<SpriteRenderer>();
			if( renderer != null )
			{
				renderers.Add( renderer );
				if( maxDepth < renderer.sortingOrder )
					maxDepth = renderer.sortingOrder;
			}
		}

		Transform limitObject = MomoUtil.GetChildTransformResursive( unitObject_.gameObject , "centerAnimation" );
		transform.parent = limitObject;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one * 1.5f;

		// Example: child orders 10 and 7 with a unit minimum depth of 4 give a shift of 6, so they
		// become 4 and 1.
		int diffDepth = maxDepth - unit.GetSortingMinDepth();

		foreach( SpriteRenderer renderer in renderers )
		{
			renderer.sortingOrder -= diffDepth;
			renderer.sortingLayerName = unit.GetSpriteSortingLayerName();
			Vector3 scale = Vector3.one;
			scale.x = Mathf.Max( renderer.transform.localScale.x * ( unit.GetSpriteRenderer().bounds.size.x / renderer.bounds.size.x ) * 1.2f , 1 );
			scale.y = Mathf.Max( renderer.transform.localScale.y * ( unit.GetSpriteRenderer().bounds.size.y / renderer.bounds.size.y * 1.2f ) , 1 );
			renderer.transform.localScale = scale;
			renderer.color = GetUnitColor();
		}
	}

	private Color GetUnitColor()
	{
		return Color.white;
	}
}
