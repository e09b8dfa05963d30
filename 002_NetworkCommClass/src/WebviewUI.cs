/*
 * Shows a web view below a header, fitting its collider to the screen area under the header, and
 * lets callers set the title and URL or destroy the UI.
 */
using UnityEngine;

public class WebViewUI : MonoBehaviour 
{
	// The window to contain webview properties.
	[SerializeField]
	private UILabel titleLabel_;
	[SerializeField]
	private UITexture headerTexture_;
	[SerializeField]
	private WebView webView_;
	
	
	void Awake() 
	{

	}
	
	// Use this for initialization
	void Start () 
	{		
		// The header's share is screen height times localSize.y/640, e.g. 1136 × 64/640 = 113.6,
		// leaving height 1022.4.
		webView_.GetComponent<BoxCollider>().size = new Vector3(Screen.width, Screen.height - Screen.height * headerTexture_.localSize.y/640.0f);
		// The center moves down by half that share, here -56.8.
		webView_.GetComponent<BoxCollider>().center = new Vector3(0.0f, -Screen.height * headerTexture_.localSize.y/640.0f/ 2.0f);
		webView_.Resize();
	}
	
	public void SetTitle(string title) 
	{
		titleLabel_.text = title;
	}
	
	public void SetUrl(string url) 
	{
		webView_.Url = url;
		webView_.Visible = true;
		webView_.Resize();
	}

	public void OnClose() 
	{
		Destroy(this.gameObject);
	}
}
