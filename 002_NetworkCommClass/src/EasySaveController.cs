using UnityEngine;
using System.Collections.Generic;
using ItemId = Define.SkillItemIndex;

/// <summary>
/// Keeps item prices in an Easy Save store named "PriceItems" across scenes and sessions.
/// </summary>
public class EasySaveController : Singleton<EasySaveController> {

	protected override void OnAwake()
	{
		DontDestroyOnLoad( this );
	}
	
	public FENVAVEL fenvavelMapPlayerInfo { get; set; }
	public FENVAVEL fenvavelPriceItems { get; set; }

	public void InitPriceItems(List<APIItemAllRes.Field> listItemsPrice)
	{
		fenvavelPriceItems = new FENVAVEL("PriceItems");
		// Only the five known item ids are stored; other ids are skipped, and a missing id leaves
		// no key.
		for ( var i = 0 ; i < listItemsPrice.Count; i++ )
		{
			if(listItemsPrice[i].item_id       == (int)ItemId.FREEZE)
				fenvavelPriceItems.AddData<int>("FREEZE",     listItemsPrice[i].coin_price);
			else if(listItemsPrice[i].item_id  == (int)ItemId.INVINCIBLE)
				fenvavelPriceItems.AddData<int>("INVINCIBLE", listItemsPrice[i].coin_price);
			else if(listItemsPrice[i].item_id  == (int)ItemId.METEO)
				fenvavelPriceItems.AddData<int>("METEO",      listItemsPrice[i].coin_price);
			else if(listItemsPrice[i].item_id  == (int)ItemId.SLOW)
				fenvavelPriceItems.AddData<int>("SLOW",       listItemsPrice[i].coin_price);
			else if(listItemsPrice[i].item_id  == (int)ItemId.TORNADO)
				fenvavelPriceItems.AddData<int>("TORNADO",    listItemsPrice[i].coin_price);
		}
		fenvavelPriceItems.Save();
	}

	/// <summary>
	/// A failed load is only logged; fenvavelPriceItems is still replaced by an empty store.
	/// </summary>
	public void LoadPriceItems()
	{
		fenvavelPriceItems = new FENVAVEL("PriceItems");
		bool loaded = fenvavelPriceItems.Load();
		if (!loaded) {
			CLog.Log("Price Item NOT loaded", CLog.LEVEL.ERROR);
		}
	}
}
