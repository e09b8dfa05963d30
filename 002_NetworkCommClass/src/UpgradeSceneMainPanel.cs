/*
 * On Awake, asks UpgradeTableManager to request prices; upgrade requests from buttons go to the
 * player_upgrade API, and a result of 0 stores the new level and coin counts from the first field
 * entry.
 */
using UnityEngine;

public class UpgradeSceneMainPanel : MonoBehaviour
{
	Define.PlayerUpgradeType sendUpgradeType_;
	void Awake()
	{
		Singleton<UpgradeTableManager>.Instance.RequestUpgradePrice();
	}
	public void SendUpgradeRequest(Define.PlayerUpgradeType upgradeType)
	{
		// Kept for the response handler; a second request before the reply overwrites it.
		sendUpgradeType_ = upgradeType;
		Upgrade();
	}

	void Upgrade()
	{
		APIPlayerUpgradeReq req = new APIPlayerUpgradeReq();
		// Sent as the lowercased enum name, e.g. TOWER_HP becomes "tower_hp".
		req.upgrade_type = sendUpgradeType_.ToString().ToLower();

		NetworkProcesser.SendProcess("player_upgrade/", req, ResponsePlayerUpgrade, true);
	}
	
	void ResponsePlayerUpgrade(WWW respons)
	{
		APIPlayerUpgradeRes res = NetworkProcesser.RecvProcess<APIPlayerUpgradeRes>(respons, null, true, true);
		if (res.result == 0)
		{
			Singleton<UserInfoManager>.Instance.SetUpgradeLevel(sendUpgradeType_, res.field[0].level);
			
			Singleton<UserInfoManager>.Instance.Coin = res.field[0].coin;
			Singleton<UserInfoManager>.Instance.FreeCoin = res.field[0].coin_free;
		}		
	}

}
