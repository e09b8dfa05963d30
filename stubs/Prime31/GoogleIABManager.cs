// Stands in for Prime31's GoogleIABManager (the billing events); plain stand-in raised by the GoogleIAB stand-in.
// As with the plug-in, the store's answers arrive through this manager's object on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	/// <summary>
	/// Nothing in this stub raises billingNotSupportedEvent or queryInventoryFailedEvent, so
	/// handlers on them never run, unlike the plug-in, which raises them when billing or an
	/// inventory query fails.
	/// </summary>
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	static GoogleIABManager instance_;
	readonly Queue<Action> answers_ = new Queue<Action>();

	static void Later(Action answer)
	{
		if (instance_ == null)
		{
			instance_ = new GameObject("GoogleIABManager").AddComponent<GoogleIABManager>();
			DontDestroyOnLoad(instance_.gameObject);
		}
		instance_.answers_.Enqueue(answer);
	}

	void Update()
	{
		while (answers_.Count > 0) answers_.Dequeue()();
	}

	internal static void RaiseBillingSupported()
	{
		Later(() => { if (billingSupportedEvent != null) billingSupportedEvent(); });
	}

	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		Later(() => { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); });
	}

	internal static void RaisePurchaseSucceeded(GooglePurchase purchase)
	{
		Later(() => { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); });
	}

	internal static void RaisePurchaseFailed(string error)
	{
		Later(() => { if (purchaseFailedEvent != null) purchaseFailedEvent(error); });
	}

	internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase)
	{
		Later(() => { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); });
	}

	internal static void RaiseConsumePurchaseFailed(string error)
	{
		Later(() => { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); });
	}
}
