/*
 * Holds two DataSaveManager stores that survive scene loads. It fills the price store in one of
 * two ways: from a server item list, saving it under PriceItems, or by loading what was saved
 * there before.
 */
using UnityEngine;
using System.Collections.Generic;
using ItemId = Define.SkillItemIndex;

public class EasySaveController : Singleton<EasySaveController> {

	protected override void OnAwake()
	{
		DontDestroyOnLoad( this );
	}
	
	public DataSaveManager dataSaveMapPlayerInfo { get; set; }
	public DataSaveManager dataSavePriceItems { get; set; }

	/// <summary>
	/// Each coin price is stored under a fixed key per skill item, for example METEO for the METEO
	/// item id. Ids outside the five listed are skipped. A new store replaces any previous one
	/// before anything is added.
	/// </summary>
	public void InitPriceItems(List<APIItemAllRes.Field> listItemsPrice)
	{
		dataSavePriceItems = new DataSaveManager("PriceItems");
		for ( var i = 0 ; i < listItemsPrice.Count; i++ )
		{
			if(listItemsPrice[i].item_id       == (int)ItemId.FREEZE)
				dataSavePriceItems.AddData<int>("FREEZE",     listItemsPrice[i].coin_price);
			else if(listItemsPrice[i].item_id  == (int)ItemId.INVINCIBLE)
				dataSavePriceItems.AddData<int>("INVINCIBLE", listItemsPrice[i].coin_price);
			else if(listItemsPrice[i].item_id  == (int)ItemId.METEO)
				dataSavePriceItems.AddData<int>("METEO",      listItemsPrice[i].coin_price);
			else if(listItemsPrice[i].item_id  == (int)ItemId.SLOW)
				dataSavePriceItems.AddData<int>("SLOW",       listItemsPrice[i].coin_price);
			else if(listItemsPrice[i].item_id  == (int)ItemId.TORNADO)
				dataSavePriceItems.AddData<int>("TORNADO",    listItemsPrice[i].coin_price);
		}
		// A single save after the loop writes all matched prices together.
		dataSavePriceItems.Save();
	}

	/// <summary>
	/// A failed load is only logged; dataSavePriceItems is still replaced by an empty store.
	/// </summary>
	public void LoadPriceItems()
	{
		dataSavePriceItems = new DataSaveManager("PriceItems");
		bool loaded = dataSavePriceItems.Load();
		if (!loaded) {
			CLog.Log("Price Item NOT loaded", CLog.LEVEL.ERROR);
		}
	}
}
