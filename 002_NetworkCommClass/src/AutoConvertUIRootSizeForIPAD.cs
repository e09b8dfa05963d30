/*
 * On Awake, sets UIRoot manualHeight to 720 when width over height is below 1.4, e.g. 1024x768.
 */
using UnityEngine;

public class AutoConvertUIRootSizeForIPAD : MonoBehaviour {
	void Awake()
	{
		float aspectRatio = (float)Screen.width / (float)Screen.height;

		if ( aspectRatio < 1.4f )
		{
			GetComponent<UIRoot>().manualHeight = 720;
		}
	}
	
	void Update() {
	}
}
