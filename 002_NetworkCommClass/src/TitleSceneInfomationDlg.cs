/*
 * Title-screen information menu: two buttons open fixed web pages in a new web viewer, and the
 * others swap which child panel is active or open the migration input dialog.
 */
using UnityEngine;

public class TitleSceneInfomationDlg : DialogBase
{
	[SerializeField]
	private GameObject webViewerUIOrin_;		// ウェブビューワUI
	
	[SerializeField]
	private GameObject mainMenuPanel_;			// メインメニューパネル
	
	[SerializeField]
	private GameObject migrationMenuPanel_;		// データ引継ぎメニューパネル
	
	[SerializeField]
	private GameObject supportInfoPanel_;		// サポート情報メニューパネル

	public void OnNotice()
	{
		GameObject webViewerUI = Instantiate( webViewerUIOrin_ ) as GameObject;
		webViewerUI.GetComponent<WebViewUI>().SetTitle("Notice");
		webViewerUI.GetComponent<WebViewUI>().SetUrl("http://www.publisher.example");
	}
	
	public void OnInquiry()
	{
		GameObject webViewerUI = Instantiate( webViewerUIOrin_ ) as GameObject;
		webViewerUI.GetComponent<WebViewUI>().SetTitle("Inquiry");
		webViewerUI.GetComponent<WebViewUI>().SetUrl("http://sp.publisher.example/sss/app/support/");
	}
	
	// サポート情報選択
	public void OnSupport()
	{
		mainMenuPanel_.SetActive( false );
		supportInfoPanel_.SetActive( true );
	}

	// データ引継ぎ選択
	public void OnMigration()
	{
		mainMenuPanel_.SetActive( false );
		migrationMenuPanel_.SetActive( true );
	}
	
	// データ引継ぎメニュー画面でのサポート情報選択
	public void OnMigrationMenuSupportInfo()
	{
		// Turns off both the main menu and the migration menu, because this button is reached from
		// the migration menu.
		mainMenuPanel_.SetActive( false );
		migrationMenuPanel_.SetActive( false );
		supportInfoPanel_.SetActive( true );
	}
	
	// データ引継ぎメニュー画面でのデータ引継ぎ入力選択
	public void OnMigrationMenuInput()
	{
		// The input screen is opened as its own dialog through DialogManager rather than by
		// switching a child panel.
		Singleton<DialogManager>.Instance.AddDialog("MigrationInputDlg", string.Empty);
	}
}
