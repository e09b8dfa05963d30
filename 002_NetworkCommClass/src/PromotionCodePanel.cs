/*
 * Sends a typed promotion code to the server and shows a message for the result.
 */
using UnityEngine;

/// <summary>
/// プロモーションコードパネル
/// </summary>
public class PromotionCodePanel : MonoBehaviour 
{
//--DATA--------------------------------------------------------------

	/// <summary>
	/// プロモーションコード入力
	/// </summary>
	[SerializeField]
	private UIInput codeInput_;
	
//--METHOD------------------------------------------------------------
	
	/// <summary>
	/// 入力したコードを送る
	/// </summary>
	public void OnSendInput()
	{
		//送る
		APIPromotionCodeReq req = new APIPromotionCodeReq();
		string str = codeInput_.value;
		// Dashes are removed before sending, so ABCD-EFGH is sent as ABCDEFGH.
		str = str.Replace( "-", string.Empty );
		req.code = str;
		//受け取る
		NetworkProcesser.SendProcess( "promotion_code/", req, ResponsePromotionCode, true );
	}
	/// <summary>
	/// 受け取り処理
	/// </summary>
	private void ResponsePromotionCode( WWW response )
	{
		// The four listed response codes are passed to RecvProcess with the response. The branches
		// below then pick a message for success and for each failure result they recognise. Any
		// other non-zero result shows no dialog here.
		APIPromotionCodeRes res = NetworkProcesser.RecvProcess<APIPromotionCodeRes>( response, new ResponseCode[]{ 
			ResponseCode.INVALID_PROMOTION_CODE, 
			ResponseCode.EXPIRED_PROMOTION_CODE, 
			ResponseCode.USED_PROMOTION_CODE,
			ResponseCode.USED_PROMOTION_KEY}
		, true, true );
		
		//正常に入力された時
		if ( res.result == 0 ){
			Singleton<DialogManager>.Instance.AddDialog( "DefaultOk", "コードが正しく認証されたゾ。アイテムを送ったゾ。プレゼントを確認してみれば～", null );

		}else if (res.result == 1222){ //コードが無効だったとき
			Singleton<DialogManager>.Instance.AddDialog( "DefaultOk", "コードが無効だゾ。シリアルコードを確認してね", null );

		}else if (res.result == 1223){ //有効期限が切れた時
			Singleton<DialogManager>.Instance.AddDialog( "DefaultOk", "このコードは有効期限が切れてるゾ。残念…", null );
			
		}else if( res.result ==1224 ){ //利用済みの時
			Singleton<DialogManager>.Instance.AddDialog( "DefaultOk", "このコードは既に使用済みだゾ", null );

		}else if( res.result ==1610 ){ //利用済みイベントコードの時
			Singleton<DialogManager>.Instance.AddDialog( "DefaultOk", "既に使用済みのイベントコードです。", null );
		}
		

	}
}
