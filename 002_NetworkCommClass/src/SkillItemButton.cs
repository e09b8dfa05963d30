/*
 * Battle button for one skill item. Every 0.1 seconds it refreshes its look while the player holds
 * the item: white with the buy mark hidden when owned, gray with the buy mark otherwise, unless
 * already used. Clicking during play uses an owned item at once and disables the button. Without
 * one, it offers a purchase at three times the unit price, and a confirmed purchase sends buy_item
 * for three. A successful response updates coins and item count, uses the item and disables the
 * button.
 */
using UnityEngine;

public class SkillItemButton : MonoBehaviour {
	public Define.SkillItemIndex skillIndex;

	float timer_;

	void Start () {
		CheckActivateType();
	}

	void Update () {
		// timer_ starts at 0, so the first check runs once game time passes 0.1 seconds.
		if(Time.time - timer_ > 0.1f)
		{
			// This poll refreshes only while the count is positive; the gray look comes from Start
			// or ActivateButton.
			if(Singleton<UserInfoManager>.Instance.GetItemCount(skillIndex) > 0)
			{
				CheckActivateType();	
			}
			
			
			timer_ = Time.time;
		}
	}

	public bool bUse_
	{
		get; set;
	}

	public void CheckActivateType()
	{
		// Once used, the look set by DeactivaeButton stays until ActivateButton clears bUse_.
		if(bUse_)
		{
			return;
		}
		
		if(Singleton<UserInfoManager>.Instance.GetItemCount(skillIndex) > 0)
		{
			transform.FindChild("buy").gameObject.SetActive(false);
			GetComponent<UISprite>().color = Color.white;
		}
		else
		{
			transform.FindChild("buy").gameObject.SetActive(true);
			GetComponent<UISprite>().color = Color.gray;
		}
	}
	
	public void ActivateButton()
	{
		gameObject.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
		gameObject.GetComponent<UIButton>().isEnabled = true;
		GetComponent<BoxCollider2D>().enabled = true;
		

		bUse_ = false;
		
		CheckActivateType();
	}
	
	public void DeactivaeButton()
	{
		gameObject.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
		gameObject.GetComponent<UIButton>().isEnabled = false;
		GetComponent<BoxCollider2D>().enabled = false;
		
		
		transform.FindChild("buy").gameObject.SetActive(false);
		
		// Runs after each use, from OnClick or the purchase response, and records it in the
		// current battle log.
		Singleton<BattleDataController>.Instance.GetCurrentBattleLog().UseItem(skillIndex);

		bUse_ = true;
	}
	
	void OnClick()
	{
		if(!Singleton<GameManager>.Instance.IsGamePlaying())
		{
			return;
		}
		
		Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.DEFAULT_TAB);

		if(Singleton<UserInfoManager>.Instance.GetItemCount(skillIndex) > 0)
		{
			Singleton<PlayerController>.Instance.UseItemSkill(skillIndex, true, true);
			DeactivaeButton();	
		}
		else
		{
			GameObject obj_ = Singleton<DialogManager>.Instance.AddDialog("BuyItemYesNoDlg", "購入して使う？",
				ItemBuyCallback, Dialog.Option.BLACK_MASK);
			// The price is price_ times 3, matching the count of 3 in the buy request and the coin
			// check in ItemBuyCallback.
			obj_.GetComponent<BuyItemYesNoDlg>().SetItem(skillIndex, 
				SkillItemMaster.SkillInfoList[(int)skillIndex].price_ * 3, 
				SkillItemMaster.SkillInfoList[(int)skillIndex].name_,
				SkillItemMaster.SkillInfoList[(int)skillIndex].desc_);
			obj_.GetComponent<BuyItemYesNoDlg>().SetHaveCoin(Singleton<UserInfoManager>.Instance.TotalCoin);
		}
	}
	
	void ItemBuyCallback(string buttonId)
	{
		if(buttonId == "Yes")
		{
			// Without enough coins, the shop opens on its coin tab, reusing an open shop dialog if
			// there is one.
			if(Singleton<UserInfoManager>.Instance.TotalCoin >= SkillItemMaster.SkillInfoList[(int)skillIndex].price_ * 3)
			{
				RequestBuyItem();
				Singleton<DialogManager>.Instance.GetDialog("BuyItemYesNoDlg").GetComponent<BuyItemYesNoDlg>().Close(false);	
			}
			else
			{
				ShopDlg shopDlg_ = Singleton<DialogManager>.Instance.GetDialog<ShopDlg>("ShopDlg");
				
				if(shopDlg_ == null)
				{
					shopDlg_ = Singleton<DialogManager>.Instance.AddDialog<ShopDlg>("ShopDlg", 
					null,
					null, Dialog.Option.BLACK_MASK);	
				}
				
				shopDlg_.OpenTab(ShopDlg.Tab.COIN);
			}
		}
		else if(buttonId == "Shop")
		{
			ShopDlg shopDlg_ = Singleton<DialogManager>.Instance.GetDialog<ShopDlg>("ShopDlg");
				
			if(shopDlg_ == null)
			{
				shopDlg_ = Singleton<DialogManager>.Instance.AddDialog<ShopDlg>("ShopDlg", 
				null,
				ItemBuyCallback, Dialog.Option.BLACK_MASK);	
			}
			
			shopDlg_.OpenTab(ShopDlg.Tab.ITEM);
		}
		else if(buttonId == "Close")
		{
			Singleton<DialogManager>.Instance.CloseAll(false);	
		}
	}
	
	void RequestBuyItem()
	{
		APIItemBuyReq sendData = new APIItemBuyReq();
		sendData.item_id = (int)skillIndex;
		sendData.count = 3;
		NetworkProcesser.SendProcess("buy_item/", sendData, ResponseItemBuy);
	}
	
	void ResponseItemBuy(WWW respons)
	{
		APIItemBuyRes response = NetworkProcesser.RecvProcess<APIItemBuyRes>(respons);
		
		if(response.result == (int)ResponseCode.SUCCESS)
		{
			Singleton<UserInfoManager>.Instance.FreeCoin = response.field[0].player[0].coin_free;
			Singleton<UserInfoManager>.Instance.Coin = response.field[0].player[0].coin;
			Singleton<UserInfoManager>.Instance.SetItemsUser(skillIndex, response.field[0].item[0].count);
			
			Singleton<PlayerController>.Instance.UseItemSkill(skillIndex, true, true);
			
			DeactivaeButton();	
		}
	}
}
