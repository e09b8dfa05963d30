/*
 * Shows an ad on click. When the ad component reports a successful app install, it sends that app
 * id to the "ad_reward/" endpoint and confirms a successful reward with a dialog. Failed installs
 * are only logged.
 */
using UnityEngine;

public class ShopSealItemAd : MonoBehaviour {

	[SerializeField]MetapsAd metapsAdOb_ = null;
	// Use this for initialization
	void Start () {
		// Handlers are attached in Start, so installs reported before Start runs are not seen.
		metapsAdOb_.appInstallSucCallback_ += OnAppInstallSuccess;
		metapsAdOb_.appInstallFailCallback_ += OnAppInstallFail;
	}
	
	public void OnAdClick()
	{
		metapsAdOb_.Show();
	}

	void OnAppInstallSuccess( string appId)
	{
		// 成功時に報酬を取得する情報をサーバーに送信
		RequestAdReward( appId);
	}
	void OnAppInstallFail()
	{
		CLog.Log( "ShopSealItemAd : AdApp Install Fail");
	}


	void RequestAdReward( string appId)
	{
		APIAdRewardReq req = new APIAdRewardReq();
		req.app_id = appId;

		NetworkProcesser.SendProcess( "ad_reward/", req, new System.Action<WWW>(ResponseAdReward), true);
	}

	void ResponseAdReward( WWW respons)
	{
		APIAdRewardRes res = NetworkProcesser.RecvProcess<APIAdRewardRes>( respons);

		if (res.result == (int)ResponseCode.SUCCESS) {
			Singleton<DialogManager>.Instance.AddDialog( "DefaultOk", "コードが正しく認証されたゾ。アイテムを送ったゾ。プレゼントを確認してみれば～", null, Dialog.Option.NONE);
		}
	}
}
