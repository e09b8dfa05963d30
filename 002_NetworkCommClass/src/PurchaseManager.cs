/*
 * Wraps the Google Play in-app billing plugin behind callback-based requests. Each request method
 * stores one caller callback and starts a plugin call; the plugin's events, hooked in OnAwake,
 * later invoke that stored callback with an empty string on success or the error text, which is
 * also kept in lastError_. Only one callback of each kind is held, so a new request of the same
 * kind replaces the previous caller. Inventory queries also collect bought but unconsumed
 * purchases into notCompletePurchaseList_, and each successful consume removes one entry with that
 * product id.
 */
using UnityEngine;
using System.Collections.Generic;

public class PurchaseItemInfo
{
	public string id_;
	public string name_;
	public string currencyCode_;
	public string price_;
	public string description_;
}

public class NotCompetedPurchaseItemInfo
{
	public string id_;
	public string orderInfo_;
	public string signature_;
}

public class PurchaseManager : Singleton<PurchaseManager>
{
	/// <summary>
	/// In all three callbacks an empty error string means success.
	/// </summary>
	public delegate void RequestProductCallback( List<PurchaseItemInfo> list, string error );
	public delegate void RequestPurchaseCallback( string orderInfo, string receipt, string error );
	public delegate void CompletePurchaseCallback( string error );

	private RequestProductCallback requestProductCallback_;
	private RequestPurchaseCallback requestPurchaseCallback_;
	private CompletePurchaseCallback completePurchaseCallback_;
	/// <summary>
	/// Every successful inventory query appends to this list without clearing it first; entries
	/// leave only through ConsumeSuccessful or Clear.
	/// </summary>
	private List<NotCompetedPurchaseItemInfo> notCompletePurchaseList_ = new List<NotCompetedPurchaseItemInfo>();
	private string lastError_;
	private bool bSupportBilling_ = false;

	protected override void OnAwake()
	{
		DontDestroyOnLoad( gameObject );

		// Handlers are attached before init, so results the plugin raises from then on reach this
		// class.
		GoogleIABManager.purchaseSucceededEvent       += PurchaseSuccessful;
		GoogleIABManager.purchaseFailedEvent          += PurchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent+= ConsumeSuccessful;
		GoogleIABManager.consumePurchaseFailedEvent   += ConsumeFailed;
		GoogleIABManager.queryInventorySucceededEvent += QueryInventorySuccessful;
		GoogleIABManager.queryInventoryFailedEvent    += QueryInventoryFailed;
		GoogleIABManager.billingSupportedEvent        += BillingSupported;
		GoogleIABManager.billingNotSupportedEvent     += BillingNotSupported;

		GoogleIAB.init( "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY" );
	}

	void Stop()
	{
		GoogleIAB.unbindService();
	}

	public string GetLastError()
	{
		return lastError_;
	}

	/// <summary>
	/// Drops the pending callbacks, so later plugin events reach no caller, and forgets the
	/// unconsumed purchases.
	/// </summary>
	public void Clear()
	{
		requestProductCallback_ = null;
		requestPurchaseCallback_ = null;
		completePurchaseCallback_ = null;
		notCompletePurchaseList_.Clear();
	}

	public void RequestProductInfo( string[] idList, RequestProductCallback callback )
	{
		requestProductCallback_ = callback;
		GoogleIAB.queryInventory( idList );
	}

	public bool IsEnablePurchase()
	{
		return bSupportBilling_;
	}

	public void RequestPurchase( string id, RequestPurchaseCallback callback )
	{
		requestPurchaseCallback_ = callback;
		GoogleIAB.purchaseProduct( id );
	}

	public void CompletePurchase( string id, CompletePurchaseCallback callback )
	{
		completePurchaseCallback_ = callback;
		GoogleIAB.consumeProduct( id );
	}

	/// <summary>
	/// Runs the same query as RequestProductInfo; if a product callback is still stored from an
	/// earlier request, it fires again with this result.
	/// </summary>
	public void CheckNotCompletedPurchaseInfo( string[] idList )
	{
		GoogleIAB.queryInventory( idList );
	}

	public List<NotCompetedPurchaseItemInfo> GetNotCompetedPurchaseInfo()
	{
		return notCompletePurchaseList_;
	}

	/// <summary>
	/// Consumes each listed purchase without a callback; entries are removed one by one as
	/// ConsumeSuccessful reports them.
	/// </summary>
	public void ForceCompleteAllPurchase()
	{
		for( int i = 0; i < notCompletePurchaseList_.Count; ++i )
		{
			CompletePurchase( notCompletePurchaseList_[i].id_, null );
		}
	}

	#region event

	private void PurchaseSuccessful( GooglePurchase googlePurchase )
	{
		CLog.Log( "PurchaseSuccessful: " + googlePurchase.productId, CLog.LEVEL.NORMAL );

		if( requestPurchaseCallback_ != null )
		{
			// The purchase's original JSON goes out as orderInfo and its signature as receipt.
			requestPurchaseCallback_( googlePurchase.originalJson, googlePurchase.signature, string.Empty );
		}
	}
	
	private void PurchaseFailed( string error )
	{
		CLog.Log( "PurchaseFailed: " + error, CLog.LEVEL.WARNING );

		lastError_ = error;

		if( requestPurchaseCallback_ != null )
		{
			requestPurchaseCallback_( string.Empty, string.Empty, error );
		}
	}
	
	private void ConsumeSuccessful( GooglePurchase googlePurchase )
	{
		CLog.Log( "ConsumeSuccessful", CLog.LEVEL.NORMAL );

		// Removes only the first entry whose id matches, one entry per consume.
		for( int i = 0; i < notCompletePurchaseList_.Count; ++i )
		{
			if( notCompletePurchaseList_[i].id_ == googlePurchase.productId )
			{
				notCompletePurchaseList_.Remove( notCompletePurchaseList_[i] );
				break;
			}
		}

		if( completePurchaseCallback_ != null )
		{
			completePurchaseCallback_( string.Empty );
		}
	}
	
	private void ConsumeFailed( string error )
	{
		CLog.Log( "ConsumeFailed: " + error, CLog.LEVEL.WARNING );

		lastError_ = error;

		if( completePurchaseCallback_ != null )
		{
			completePurchaseCallback_( error );
		}
	}
	
	private void QueryInventorySuccessful( List<GooglePurchase> googlePurchases, List<GoogleSkuInfo> googleSkuInfos )
	{
		CLog.Log( "QueryInventorySuccessful", CLog.LEVEL.NORMAL );

		Debug.Log( "googlePurchases : " + googlePurchases.Count + ", googleSkuInfos : " + googleSkuInfos.Count );

		// Purchases returned here are owned but not yet consumed.
		if( googlePurchases.Count > 0 )
		{
			for( int i = 0; i < googlePurchases.Count; ++i )
			{
				NotCompetedPurchaseItemInfo info = new NotCompetedPurchaseItemInfo();
				info.id_        = googlePurchases[i].productId;
				info.orderInfo_ = googlePurchases[i].originalJson;
				info.signature_ = googlePurchases[i].signature;
				notCompletePurchaseList_.Add( info );
			}
		}

		if( requestProductCallback_ != null )
		{
			List<PurchaseItemInfo> list = new List<PurchaseItemInfo>();
			for( int i = 0; i < googleSkuInfos.Count; ++i )
			{
				PurchaseItemInfo info = new PurchaseItemInfo();
				info.id_           = googleSkuInfos[i].productId;
				info.name_         = googleSkuInfos[i].title;
				info.currencyCode_ = googleSkuInfos[i].priceCurrencyCode;
				info.price_        = googleSkuInfos[i].price;
				info.description_  = googleSkuInfos[i].description;
				list.Add( info );
			}

			requestProductCallback_( list, string.Empty );
		}
	}
	
	private void QueryInventoryFailed( string error )
	{
		CLog.Log( "QueryInventoryFailed: " + error, CLog.LEVEL.WARNING );

		lastError_ = error;

		if( requestProductCallback_ != null )
		{
			// The list is null on failure, so callers check error before reading it.
			requestProductCallback_( null, error );
		}
	}
	
	private void BillingSupported()
	{
		CLog.Log( "BillingSupported", CLog.LEVEL.NORMAL );

		// bSupportBilling_ stays false until this event, so IsEnablePurchase reports false before
		// then.
		bSupportBilling_ = true;
	}
	
	private void BillingNotSupported( string error )
	{
		CLog.Log( "BillingNotSupported: " + error, CLog.LEVEL.WARNING );

		lastError_ = error;
		bSupportBilling_ = false;
	}

	#endregion
}
