/*
 * Handles the data-migration input dialog. OnOk sends the entered ID and password to the preview
 * endpoint, and the preview response shows the account's level, nickname, diamonds and coins in a
 * Yes/No dialog. Yes sends the same credentials to the migration endpoint. On success, the final
 * dialog's callback sets the logout flag, closes dialogs, resets the time scale, clears new-mark
 * data and loads the title scene.
 */
using UnityEngine;

public class MigrationInputPanel : DialogBase
{
	[SerializeField]
	private UIInput idInput_;		// データ移行ID入力欄
	
	[SerializeField]
	private UIInput pwInput_;		// データ移行パスワード入力欄

	public void OnOk()
	{
		APIPreviewMigrationReq reqData = new APIPreviewMigrationReq();
		string s_id = idInput_.value;
		// Hyphens are removed so that an ID in the hyphenated form shown by SupportInfoPanel is
		// sent as plain characters.
		s_id = s_id.Replace("-", string.Empty);
		
		string s_pw = pwInput_.value;
		
		// Both fields must be non-empty; otherwise only a prompt dialog is shown and no request is
		// made.
		if(s_id.Length > 0 && s_pw.Length > 0){
			reqData.support_id = s_id;
			reqData.support_pwd = s_pw;
			NetworkProcesser.SendProcess("preview_migration/", reqData, ResponsPreviewMigration, true);
		}else{
			Singleton<DialogManager>.Instance.AddDialog(
				"DefaultOk",
				"情報を入力してね"
			);
		}
	}
	
	// 移行情報取得レスポンス
	void ResponsPreviewMigration( WWW respons ){
		// NOT_FOUND_PLAYER is listed so that this method handles it itself, in the branch below,
		// with its own error dialog.
		APIPreviewMigrationRes resData = NetworkProcesser.RecvProcess<APIPreviewMigrationRes>( respons,
		new ResponseCode[]{
			ResponseCode.NOT_FOUND_PLAYER
		});
		
		if(resData.result == 0){
			string platformString = string.Empty;
			int productSeal = 0;
			
			if(Application.platform == RuntimePlatform.Android)
				platformString = "ANDROID";
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
				platformString = "IOS";
			
			string migDateSt = string.Empty;
			// Diamonds, paid plus free, are shown only when the stored platform matches this
			// device; otherwise 0 is shown with a warning in red color markup.
			if(resData.field[0].platform == platformString){
				if(Application.platform == RuntimePlatform.Android)
					productSeal = resData.field[0].android_seal + resData.field[0].android_seal_free;
				else if(Application.platform == RuntimePlatform.IPhonePlayer)
					productSeal = resData.field[0].ios_seal + resData.field[0].ios_seal_free;
					
				migDateSt = 
				"Lv." + resData.field[0].level + " " 
				+ resData.field[0].nick
				+ "\n\nダイヤ：" + productSeal
				+ "\nコイン：" + (resData.field[0].coin + resData.field[0].coin_free)
				+ "\n\nデータ引継ぎを行いますか？";
			}else{
				migDateSt = 
					"Lv." + resData.field[0].level + " " + resData.field[0].nick
					+ "\n\nダイヤ：" + 0
					+ "\nコイン：" + (resData.field[0].coin + resData.field[0].coin_free)
					+ "\n\nデータ引継ぎを行いますか？";
				migDateSt += "\n\n[ff0000]移行するOSが異なる場合は\nダイヤの引継ぎはできません。";
			}
			
			Singleton<DialogManager>.Instance.AddDialog(
			"DefaultYesNo",
			migDateSt,
			MigrationMsgBoxCallback
			);
		}else if(resData.result == (int)ResponseCode.NOT_FOUND_PLAYER){
			Singleton<DialogManager>.Instance.AddDialog(
				"ErrorDlg",
				"情報が見つからないゾ"
			);
		}
	}
	
	// 移行情報取得完了確認のメッセージボックスのコールバック
	void MigrationMsgBoxCallback(string buttonId)
	{
		// Reads the input fields again, with hyphens stripped the same way, rather than reusing
		// the previewed values.
		if( buttonId == "Yes" ){
			APIMigrationReq reqData = new APIMigrationReq();
			string s_id = idInput_.value;
			s_id = s_id.Replace("-", string.Empty);
			
			string s_pw = pwInput_.value;

			reqData.support_id = s_id;
			reqData.support_pwd = s_pw;
			NetworkProcesser.SendProcess("migration/", reqData, ResponsMigration, true);
		}
	}
	
	// データ移行リクエストのレスポンス
	void ResponsMigration( WWW respons ){
		APIMigrationRes resData = NetworkProcesser.RecvProcess<APIMigrationRes>(respons);
		
		if(resData.result == 0){
			Debug.Log("ResponsMigration");
			string migCompSt = "データの引き継ぎが完了しました。\n既存の端末のデータは初期化されました";
			
			Singleton<DialogManager>.Instance.AddDialog(
			"DefaultOk",
			migCompSt,
			MigrationCompleteStart,
			Dialog.Option.BLACK_MASK
			);
		}
	}
	
	/// <summary>
	/// Runs from the completion dialog's button; the time scale is forced back to 1 before the
	/// title scene loads.
	/// </summary>
	void MigrationCompleteStart( string id ){
		// openidログアウト用フラグを立てる。
		Singleton<GlobalSceneDataManager>.Instance.bLogout_ = true;
		Singleton<DialogManager>.Instance.CloseAll();
		TimeScaleController.ForceSetTimeScale( 1.0f );
		// データ移行時は通知データも破棄
		Singleton<NewMarkManager>.Instance.DeleteAllNewMarkData();
		Singleton<SceneManager>.Instance.LoadScene( Define.SceneIndex.TITLE_SCENE );
	}
}
