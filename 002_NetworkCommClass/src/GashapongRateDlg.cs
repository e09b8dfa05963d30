/*
 * Fills a grid with one rate row per entry of a gashapon probability response, then asks the grid
 * to lay them out.
 */
using UnityEngine;

public class GashapongRateDlg : DialogBase
{
  public UIGrid grid_;
  public GameObject itemPrefab_;

  public void Init( System.Collections.Generic.List< APIGashaponProbabilityRes.Field > list )
  {
    foreach ( APIGashaponProbabilityRes.Field item in list )
    {
      var child = NGUITools.AddChild( grid_.gameObject, itemPrefab_ );
      child.GetComponent<GashapongRateItem>().InitItem( item );
    }

    grid_.repositionNow = true;
  }
}
