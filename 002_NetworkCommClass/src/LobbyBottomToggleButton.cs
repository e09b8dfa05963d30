/*
 * Start moves the bottom menu's black mask 100 units left for each inactive child of its grid.
 * Update fades the listed widgets toward full opacity while the camera's stopForceMovement_ is
 * false, and toward 0.2 while it is true. A click only flips bShow.
 */
using UnityEngine;

public class LobbyBottomToggleButton : MonoBehaviour {

	public UISprite buttonSprite;
	public CameraController cameraController;
	public UIWidget[] transparencyObjectList;

	public TweenPosition bottomMenuSet;
	public TweenPosition sideMenuSet;

	public bool bShow = true;
	public float fadeSpeed = 5.0f;

	void Start()
	{
		int invalidcount = 0;
		for(int i=0; i<bottomMenuSet.transform.FindChild("grid").transform.childCount; i++)
		{
			if(!bottomMenuSet.transform.FindChild("grid").GetChild(i).gameObject.activeSelf)
			{
				invalidcount++;
			}
		}

		Vector3 origin = bottomMenuSet.transform.FindChild("blackmask").transform.localPosition;

		// For example, 2 inactive grid children move the mask 200 units left.
		origin.x = origin.x - (invalidcount*100);

		bottomMenuSet.transform.FindChild("blackmask").transform.localPosition = origin;

		int actCount = 0;

		sideMenuSet.to = new Vector3(sideMenuSet.to.x,sideMenuSet.to.y - (actCount*100),sideMenuSet.to.z);
	}

	// Update is called once per frame
	void Update () 
	{
		if(!cameraController.stopForceMovement_)
		{
			foreach( UIWidget element in transparencyObjectList )
			{
				// Alpha stays between 0.2 and 1. At fadeSpeed 5, going from 0.2 to 1 takes about
				// 0.16 seconds.
				element.alpha += Time.deltaTime * fadeSpeed;
				if( element.alpha > 1.0f ) element.alpha = 1.0f;
			}
		}else
		if(cameraController.stopForceMovement_)
		{
			foreach( UIWidget element in transparencyObjectList )
			{
				element.alpha -= Time.deltaTime * fadeSpeed;
				if( element.alpha < 0.2f ) element.alpha = 0.2f;
			}
		}
	}

	void OnClick()
	{
		bShow = !bShow;
	}
}
