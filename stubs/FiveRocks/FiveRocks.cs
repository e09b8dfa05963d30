// Stands in for the FiveRocks analytics plug-in (namespace FiveRocksUnity); plain stand-in: calls are only logged.
using UnityEngine;

namespace FiveRocksUnity
{
	public class FiveRocks
	{
		public static void TrackEvent(string category, string name, long value = 0)
		{
			Debug.Log("FiveRocks.TrackEvent: " + category + " " + name + " " + value);
		}

		public static void SetUserLevel(int level)
		{
			Debug.Log("FiveRocks.SetUserLevel: " + level);
		}

		public static void TrackPurchase(string productId, string currencyCode, double price)
		{
			Debug.Log("FiveRocks.TrackPurchase: " + productId + " " + currencyCode + " " + price);
		}
	}
}
