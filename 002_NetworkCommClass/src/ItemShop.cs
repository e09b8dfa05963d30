/*
 * Serializable data holders for a shop listing: ItemsShopInfo wraps a list of ItemShop entries,
 * each with images, amount, bonus text and price.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class ItemShop{
	public string imageDeal_	{ get; set; }
	public string imageItem_	{ get; set; }
	public int amount_			{ get; set; }
	public string bonus_		{ get; set; }
	public int price_			{ get; set; }
	public string imagePrice_	{ get; set; }
}

[Serializable]
public class ItemsShopInfo
{
	public List<ItemShop> itemsShop	{ get; set; }
}
