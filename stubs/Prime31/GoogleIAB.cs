// Stands in for Prime31's Google In-App Billing plug-in (GoogleIAB); plain stand-in: billing answers unpaid.
// The billing service is there and lists the asked products, but the licence key is a placeholder, so no purchase
// succeeds unless a test pays for it; the paid purchases it holds unconsumed are answered with the inventory.
using System.Collections.Generic;
using UnityEngine;

public class GoogleIAB
{
	static GooglePurchase testPaid_;
	static readonly List<GooglePurchase> held_ = new List<GooglePurchase>();

	public static void init(string publicKey)
	{
		GoogleIABManager.RaiseBillingSupported();
	}

	public static void unbindService()
	{
	}

	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
		{
			GoogleSkuInfo info = new GoogleSkuInfo();
			info.productId = sku;
			info.title = sku;
			info.price = "¥0";
			info.priceCurrencyCode = "JPY";
			info.description = sku;
			infos.Add(info);
		}
		GoogleIABManager.RaiseQueryInventorySucceeded(held_.FindAll(p => System.Array.IndexOf(skus, p.productId) >= 0), infos);
	}

	public static void purchaseProduct(string sku)
	{
		GooglePurchase paid = testPaid_;
		testPaid_ = null;
		if (paid == null || paid.productId != sku)
		{
			Debug.Log("GoogleIAB.purchaseProduct: " + sku + " not purchased");
			GoogleIABManager.RaisePurchaseFailed("billing is not available");
			return;
		}
		held_.Add(paid);
		GoogleIABManager.RaisePurchaseSucceeded(paid);
	}

	// A paid purchase is held by the store until it is consumed.
	public static void consumeProduct(string sku)
	{
		GooglePurchase held = held_.Find(p => p.productId == sku);
		if (held == null)
		{
			GoogleIABManager.RaiseConsumePurchaseFailed("billing is not available");
			return;
		}
		held_.Remove(held);
		GoogleIABManager.RaiseConsumePurchaseSucceeded(held);
	}

	// For tests only: the next purchase of this product is paid with it instead of failing.
	public static void TestPayNextPurchase(GooglePurchase purchase)
	{
		testPaid_ = purchase;
	}

	// For tests only: the store holds this purchase paid and unconsumed, as when the app stopped before the server took it.
	public static void TestHoldPaidPurchase(GooglePurchase purchase)
	{
		held_.Add(purchase);
	}
}
