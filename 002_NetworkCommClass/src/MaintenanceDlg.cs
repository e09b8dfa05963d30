/*
 * Maintenance screen whose buttons open, in a new web viewer copy, either the notice page or the
 * inquiry form after fetching a support id.
 */
using UnityEngine;

public class MaintenanceDlg : DialogBase
{
	[SerializeField]
  private GameObject webViewerUIOrin_;

  public void OnNotice()
  {
    OpenWebUrl( "お知らせ", "http://sp.gameportal.example/battlegame/notice/" );
  }

  public void OnInquiry()
  {
    APISupportIdReq request = new APISupportIdReq();
    NetworkProcesser.SendProcess( "support_id/", request, ResponsSupprotId );
  }

  private void ResponsSupprotId( WWW respons )
  {
    APISupportIdRes response = NetworkProcesser.RecvProcess<APISupportIdRes>( respons );

    if ( response.result == (int)ResponseCode.OK )
    {
      string supportId = response.field[0].support_id;
      // Inserts a hyphen after every four characters. Each insert shifts the later text, hence the
      // added i: positions 4, 9 and 14 turn ABCDEFGHIJKLMNOP into ABCD-EFGH-IJKL-MNOP.
      for ( int i = 0; i < 3; ++i )
      {
        supportId = supportId.Insert( 4 * (i + 1) + i, "-" );
      }

      string url = "http://sp.gameportal.example/battlegame/support/inquiry_form.aspx?id=" + supportId;

      OpenWebUrl( "問合せ窓口", url );
    }
  }

  private void OpenWebUrl( string title, string url )
  {
    GameObject webViewerUI = Instantiate( webViewerUIOrin_ ) as GameObject;
    webViewerUI.GetComponent<WebViewUI>().SetTitle( title );
    webViewerUI.GetComponent<WebViewUI>().SetUrl( url );
  }
}
