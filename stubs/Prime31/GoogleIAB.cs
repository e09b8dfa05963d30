// Stands in for Prime31's Google In-App Billing plug-in (GoogleIAB); plain stand-in: billing answers unpaid.
// The licence key cannot be verified here, so billing is reported as not available and no purchase succeeds.
using System.Collections.Generic;
using UnityEngine;

public class GoogleIAB
{
	public static void init(string publicKey)
	{
		GoogleIABManager.RaiseBillingNotSupported("billing is not available");
	}

	public static void unbindService()
	{
	}

	public static void queryInventory(string[] skus)
	{
		GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(), new List<GoogleSkuInfo>());
	}

	public static void purchaseProduct(string sku)
	{
		Debug.Log("GoogleIAB.purchaseProduct: " + sku + " not purchased");
		GoogleIABManager.RaisePurchaseFailed("billing is not available");
	}

	public static void consumeProduct(string sku)
	{
		GoogleIABManager.RaiseConsumePurchaseFailed("billing is not available");
	}

	// For tests only; nothing in the program calls it.
	public static void TestRaisePurchaseSucceeded(GooglePurchase purchase)
	{
		GoogleIABManager.RaisePurchaseSucceeded(purchase);
	}
}
