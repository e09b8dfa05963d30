// Stands in for the Metaps analytics plug-in; plain stand-in: calls are only logged.
using UnityEngine;

public class MetapsAnalyticsScript
{
	public static void TrackPurchase(string productId, double price, string currencyCode)
	{
		Debug.Log("MetapsAnalyticsScript.TrackPurchase: " + productId + " " + price + " " + currencyCode);
	}
}
