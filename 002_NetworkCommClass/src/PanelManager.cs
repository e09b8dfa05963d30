/*
 * Creates UI panels under the object tagged cameraUI and destroys them on request. The camera is
 * looked up at Start and again by each create method while it is still missing, so creation also
 * works before Start. Only ShowStorePanel records its panel as currentPanelOpened, which is the
 * panel CloseCurrentPanel destroys.
 */
using UnityEngine;

public class PanelManager : Singleton<PanelManager>
{
	private GameObject uiCamera;
	public GameObject currentPanelOpened;
	
	void Start()
	{
		uiCamera = GameObject.FindGameObjectWithTag("cameraUI");
	}
	
	public GameObject ShowStorePanel( GameObject panelSelected )
	{
		if( uiCamera == null )
		{
			uiCamera = GameObject.FindGameObjectWithTag("cameraUI");
		}
		var panel = NGUITools.AddChild( uiCamera, panelSelected );
		currentPanelOpened = panel;
		return panel;
	}
	
	public GameObject CreatePanel( string resourcePath )
	{
		// Returns null when the path loads no GameObject; panels made here are never tracked as
		// current.
		var resource = Resources.Load( resourcePath ) as GameObject;
		if( resource == null )
		{
			return null;
		}
		
		if( uiCamera == null )
		{
			uiCamera = GameObject.FindGameObjectWithTag("cameraUI");
		}
		
		var panel = Instantiate( resource ) as GameObject;
		panel.transform.parent = uiCamera.transform;
		panel.transform.localScale = Vector3.one;
		panel.transform.localPosition = Vector3.zero;
		
		return panel;
	}
	
	public void ClosePanel( GameObject panel )
	{
		Destroy( panel );
	}
	
	public void CloseCurrentPanel()
	{
		ClosePanel( currentPanelOpened );
	}
}
