/*
 * Once started, waits 0.1 seconds and then asks this object's UIGrid to reposition; does nothing
 * when there is no UIGrid.
 */
using UnityEngine;

public class AutoDelayGridSort : MonoBehaviour 
{
    private UIGrid grid;

	void Start () 
    {
        grid = GetComponent<UIGrid>();
        if (grid != null)
        {
            Invoke("InvokeSortGrid", 0.1f);
        }
	}

    //NGUI can't reposition abnormal because alignment invalid.
    private void InvokeSortGrid()
    {
        grid.repositionNow = true;
    }

	void Update () 
    {
	
	}
}
