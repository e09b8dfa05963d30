/*
 * Opens a new copy of the web viewer prefab showing the terms of use page when OnShowTerms is
 * pressed.
 */
using UnityEngine;

public class ConfirmTermsDlg : DialogBase
{
	[SerializeField]
  private GameObject webViewerUIOrin_;

  public void OnShowTerms()
  {
    GameObject webViewerUI = Instantiate( webViewerUIOrin_ ) as GameObject;
    webViewerUI.GetComponent<WebViewUI>().SetTitle( "利用規約" );
    webViewerUI.GetComponent<WebViewUI>().SetUrl( "http://sp.gameportal.example/rule/mobile_agreement.aspx" );
  }
}
