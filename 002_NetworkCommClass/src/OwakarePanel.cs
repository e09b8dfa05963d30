/*
 * Confirmation dialog for selling one unit. InitPanel stores the unit and the inventory panel to
 * refresh, and shows the sell price looked up by rarity and level; a price of -1 leaves the label
 * as it was. A "Yes" click sends one player_unit_sell request, and bSendServer blocks every later
 * click, including after a failed response. On result 0 it updates the coins, removes the unit
 * from the inventory, closes all dialogs and refreshes the callback panel.
 */
using UnityEngine;

public class OwakarePanel : DialogBase 
{
	[SerializeField] private UILabel sellpriceLabel_; 
	[SerializeField] private UISpriteAnimation owakereanimation_; 

	private PlayerUnitData unitData_;
	private IUpdateInventoryPanel callbackPanel_;
	bool bSendServer = false;

	public override void Start () 
	{
		base.Start();
	}

	public void InitPanel(IUpdateInventoryPanel targetPanel, PlayerUnitData unitData)
	{
		callbackPanel_ = targetPanel;
		unitData_ = unitData;

		if(UnitEtcInfoMaster.GetUnitPrice(unitData.GetUnitInfo().rare, unitData_.Level) != -1)
		{
			sellpriceLabel_.text = UnitEtcInfoMaster.GetUnitPrice(unitData.GetUnitInfo().rare, unitData_.Level).ToString();
		}
		GetComponent<UIPanel>().sortingOrder = 20;

	}
	
	public override void OnButtonClick(string buttonName)
	{
		if(bSendServer)	return;

		// Buttons other than "Yes" do nothing here.
		if(buttonName == "Yes"){
			RequestSellUnit();
			bSendServer = true;
		}else{
			
		}
	}

	void Update()
	{

	}

	private void RequestSellUnit()
	{
		APIPlayerUnitSellReq req = new APIPlayerUnitSellReq ();
		req.unit_unique_id = unitData_.UniqueID;
		
		NetworkProcesser.SendProcess("player_unit_sell/", req, ResponsSellUnit);
		
	}
	private void ResponsSellUnit(WWW respons)
	{
		APIPlayerUnitSellRes res = NetworkProcesser.RecvProcess<APIPlayerUnitSellRes> (respons);
		
		// A non-zero result changes nothing and leaves the dialog open. Both coin values are read
		// from the first field entry.
		if (res.result == 0)
		{
			Singleton<UserInfoManager>.Instance.Coin = res.field[0].coin;
			Singleton<UserInfoManager>.Instance.FreeCoin = res.field[0].coin_free;
			
			Singleton<UserInfoManager>.Instance.RemoveUnit(unitData_);
			InvokeCloseAll();


			if(callbackPanel_!=null)
			{
				callbackPanel_.UpdateInventoryScrollView();
			}


		}
	}
	private void InvokeCloseAll()
	{
		Singleton<DialogManager>.Instance.CloseAll(false);
	}
}
