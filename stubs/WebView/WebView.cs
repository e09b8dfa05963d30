// Stands in for the WebView plug-in component (an embedded browser); plain stand-in: holds the page and visibility, draws nothing.
using UnityEngine;

public class WebView : MonoBehaviour
{
	string url_;

	public string Url
	{
		get { return url_; }
		set
		{
			url_ = value;
			Debug.Log("WebView: " + value);
		}
	}

	public bool Visible { get; set; }

	public void Resize()
	{
	}
}
