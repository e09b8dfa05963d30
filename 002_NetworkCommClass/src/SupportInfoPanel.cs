/*
 * Fetches the player's support ID and password each time the panel is enabled, until one request
 * succeeds. It shows the ID in hyphenated groups and copies either value to the clipboard; the
 * copy buttons do nothing before the data arrives.
 */
using UnityEngine;

/// <summary>
/// サポート情報取得用
/// </summary>
public class SupportInfoPanel : DialogBase {

	[SerializeField]
	private UILabel idLabel_; 		// ID
	
	[SerializeField]
	private UILabel pwLabel_;		// パスワード

	private bool bSetInfo_;		// 情報セット済みフラグ
	
	// Use this for initialization
	public override void Start() {
		base.Start();
	}
	
	private void OnEnable(){
		if( !bSetInfo_ ){
			APISupportInfoReq reqData = new APISupportInfoReq();
			NetworkProcesser.SendProcess("support_info/", reqData, ResponsSupprotInfo, true );
		}
	}
	
	/// サポート情報取得のレスポンス
	void ResponsSupprotInfo( WWW respons ){
		APISupportInfoRes resData = NetworkProcesser.RecvProcess<APISupportInfoRes>(respons);
		
		if( resData.result == 0 ){
			string s_id = resData.field[0].support_id;
			
			for( int num=0; num < 3; num++ ){
				// Inserts at 4, 9 and 14, so ABCDEFGHIJKLMNOP becomes ABCD-EFGH-IJKL-MNOP; an ID
				// shorter than 12 characters makes Insert throw.
				s_id = s_id.Insert(4 * (num + 1) + num, "-"); 
			}
			
			idLabel_.text = s_id;
			pwLabel_.text = resData.field[0].support_pwd;
			
			bSetInfo_ = true;
		}
	}
	
	/// コピーボタン押下
	public void OnIdCopy(){
		if( !bSetInfo_ )
			return;
		
		UniClipboard.value = idLabel_.text;
	}
	
	/// コピーボタン押下
	public void OnPwCopy(){
		if( !bSetInfo_ )
			return;
		
		UniClipboard.value = pwLabel_.text;
	}
}
