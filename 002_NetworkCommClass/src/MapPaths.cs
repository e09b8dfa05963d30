using UnityEngine;

public class MapPaths : MonoBehaviour 
{
	// Use this for initialization
	void Start ()
	{
		// Every prefab returned by GetMapPath is instantiated under this object, once at Start.
		for( var index = 0; index < StageStateMaster.GetMapPath().Length; index++ )
		{
			var prefab = StageStateMaster.GetMapPath()[index];
			var newObj = Instantiate(prefab) as GameObject;
			newObj.transform.parent = transform;
		}
	}
}
