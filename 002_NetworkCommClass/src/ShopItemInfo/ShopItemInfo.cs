/*
 * Plain data records for shop entries: Seal products keep string ids and store prices along with
 * shared static type tags, while Coin, Heart and Booster use int ids and each carry a seal_
 * amount.
 */
using UnityEngine;

namespace ShopItemInfo
{
	public class Seal
	{
		public static string ProductSealType = "SEAL";
		public static string ProductTicketType = "MONTHLY_TICKET";
		public static string ProductAllType = "ALL";
		public string productId_;
		public string productType_;
		public int seal_;
		public int extra_;
		public string price_;
		public string currencyCode_;		
	}


	public class Coin
	{
		public int id_;
		public int coin_;
		public int extra_;
		public int seal_;
	}


	public class Heart
	{
		public int id_;
		public int heart_;
		public int extra_;
		public int seal_;
	}

	public class Booster
	{
		public int id_;
		public string category_;
		public int time_;
		public int seal_;

	}
}
