/*
 * Records the object's layer at Start and restores it each frame on the object and its direct
 * children whenever something changes it.
 */
using UnityEngine;

public class LayerFixForNGUI : MonoBehaviour {
	
	private int originalLayer;
	
	void Start () 
	{
		originalLayer = gameObject.layer;
	}
	
	void Update () 
	{
		if(gameObject.layer != originalLayer)
		{
			gameObject.layer = originalLayer;
			for(int i=0;i<transform.childCount;i++)
				transform.GetChild(i).gameObject.layer = originalLayer;
		}
	}
}
