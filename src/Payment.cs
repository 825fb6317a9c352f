using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alvonor.Core;
using System;

/// <summary>
/// Payment.
/// </summary>
public class Payment:MonoBehaviour
{
	/// <summary>
	/// OpenIAB reports an owned purchase with purchase state 0; only purchases in this state are
	/// consumed after an inventory query.
	/// </summary>
	private const int PRODUCT_IS_OWNED=0;

	/// <summary>
	/// Holds the object that carries OpenIABEventManager; OpenIAB delivers its callbacks through
	/// it, so it must exist before init is called.
	/// </summary>
	private GameObject mEventManger;

	/// <summary>
	/// Occurs when on purchase succeded.
	/// </summary>
	public event Action<OnePF.Purchase> OnPurchaseSucceded;
	
	/// <summary>
	/// Occurs when on purchase failed.
	/// </summary>
	public event Action<int, string> OnPurchaseFailed;

	/// <summary>
	/// Occurs when on inventory queue succeded.
	/// </summary>
	public event Action<OnePF.Inventory> OnInventoryQueueSucceded;
	
	/// <summary>
	/// Occurs when on inventory queue failed.
	/// </summary>
	public event Action<string> OnInventoryQueueFailed;

	/// <summary>
	/// Initialies the marketplace.
	/// </summary>
	/// <returns>The marketplace.</returns>
	/// <param name="marketKey">Market key.</param>
	/// <param name="productIds">Product identifiers.</param>
	public void Initialize(OpenIABKeys marketKey, IEnumerable<string>productIds)
	{
		// productIds is enumerated twice, once here and once in the store switch, so it should be
		// a collection that can be walked again.
		XLog.Out("Payment.Initialize: marketKey={0}",  marketKey);

		foreach (var productId in productIds)
		{
			XLog.Out("Payment.Initialize: productId={0}",  productId);
		}

		// Create OpenIABEventManager object to handle callback events
		mEventManger=new GameObject(typeof(OpenIABEventManager).ToString(), typeof(OpenIABEventManager));

		if (mEventManger==null)
		{
			XLog.OutError("Payment.Initialize - not possible to create OpenIABEventManager");
		}

		// Create billing system options object
		OnePF.Options options=new OnePF.Options();

		// Set app key for the selected store
		switch (marketKey.Key)
		{
		// Each case maps every product id to itself for one store and registers the key for that
		// store only; a market with no case gets no store key and no mapped skus.
		case OpenIABKeys.Markets.GooglePlay:
			foreach (var productId in productIds)
			{
				OnePF.OpenIAB.mapSku(productId, OnePF.OpenIAB_Android.STORE_GOOGLE, productId);
			}

			options.storeKeys.Add(OnePF.OpenIAB_Android.STORE_GOOGLE, marketKey.APIKey);
			break;
			
		case OpenIABKeys.Markets.Aptoide:
			foreach (var productId in productIds)
			{
				OnePF.OpenIAB.mapSku(productId, OnePF.OpenIAB_Android.STORE_APTOIDE, productId);
			}

			options.storeKeys.Add(OnePF.OpenIAB_Android.STORE_APTOIDE, marketKey.APIKey);
			break;
			
		case OpenIABKeys.Markets.Appland:
			foreach (var productId in productIds)
			{
				OnePF.OpenIAB.mapSku(productId, OnePF.OpenIAB_Android.STORE_APPLAND, productId);
			}

			options.storeKeys.Add(OnePF.OpenIAB_Android.STORE_APPLAND, marketKey.APIKey);
			break;
			
		// AppMall maps its skus and key under the Appland store constant, so both markets are seen
		// as the same store by OpenIAB.
		case OpenIABKeys.Markets.AppMall:
			foreach (var productId in productIds)
			{
				OnePF.OpenIAB.mapSku(productId, OnePF.OpenIAB_Android.STORE_APPLAND, productId);
			}

			options.storeKeys.Add(OnePF.OpenIAB_Android.STORE_APPLAND, marketKey.APIKey);
			break;
			
		case OpenIABKeys.Markets.SamsungApps:
			foreach (var productId in productIds)
			{
				OnePF.OpenIAB.mapSku(productId, OnePF.OpenIAB_Android.STORE_SAMSUNG, productId);
			}

			options.storeKeys.Add(OnePF.OpenIAB_Android.STORE_SAMSUNG, marketKey.APIKey);
			break;
		}

		// Set other options
		options.verifyMode=OnePF.OptionsVerifyMode.VERIFY_ONLY_KNOWN;

		// Stores are searched by installer first, then by best fit among the stores that have
		// keys.
		options.storeSearchStrategy=OnePF.SearchStrategy.INSTALLER_THEN_BEST_FIT;
		// Initialize OpenIAB 
		OnePF.OpenIAB.init(options);
	}
	
	/// <summary>
	/// Buies the product.
	/// </summary>
	/// <param name="productId">Product identifier.</param>
	public void BuyProduct(string productId)
	{
		// The result arrives later through PurchaseSuccededHandler or PurchaseFailedHandler, not
		// as a return value.
		OnePF.OpenIAB.purchaseProduct(productId);
	}
	
	/// <summary>
	/// Consumes the product.
	/// </summary>
	/// <param name="purchase">Purchase.</param>
	public void ConsumeProduct(OnePF.Purchase purchase)
	{
		OnePF.OpenIAB.consumeProduct(purchase);
	}
	
	#region MonoBehaviour
	/// <summary>
	/// Handlers are bound in Awake so they are in place before Initialize starts OpenIAB and its
	/// first callbacks can arrive.
	/// </summary>
	void Awake() 
	{
		OpenIABEventManager.billingSupportedEvent+=BillingSupportedHandler;
		OpenIABEventManager.billingNotSupportedEvent+=BillingNotSupportedHandler;
		OpenIABEventManager.queryInventorySucceededEvent+=QueryInventorySucceededHandler;
		OpenIABEventManager.queryInventoryFailedEvent+=QueryInventoryFailedHandler;
		OpenIABEventManager.purchaseSucceededEvent+=PurchaseSuccededHandler;
		OpenIABEventManager.purchaseFailedEvent+=PurchaseFailedHandler;
		OpenIABEventManager.consumePurchaseSucceededEvent+=ConsumePurchaseSucceededHandler;
		OpenIABEventManager.consumePurchaseFailedEvent+=ConsumePurchaseFailedHandler;
		OpenIABEventManager.transactionRestoredEvent+=TransactionRestoredHandler;
		OpenIABEventManager.restoreSucceededEvent+=RestoreSucceededHandler;
		OpenIABEventManager.restoreFailedEvent+=RestoreFailedHandler;
	}
	
	/// <summary>
	/// Every handler added in Awake is removed here; the static events would otherwise keep this
	/// destroyed object alive and keep calling it.
	/// </summary>
	void OnDestroy()
	{
		OpenIABEventManager.billingSupportedEvent-=BillingSupportedHandler;
		OpenIABEventManager.billingNotSupportedEvent-=BillingNotSupportedHandler;
		OpenIABEventManager.queryInventorySucceededEvent-=QueryInventorySucceededHandler;
		OpenIABEventManager.queryInventoryFailedEvent-=QueryInventoryFailedHandler;
		OpenIABEventManager.purchaseSucceededEvent-=PurchaseSuccededHandler;
		OpenIABEventManager.purchaseFailedEvent-=PurchaseFailedHandler;
		OpenIABEventManager.consumePurchaseSucceededEvent-=ConsumePurchaseSucceededHandler;
		OpenIABEventManager.consumePurchaseFailedEvent-=ConsumePurchaseFailedHandler;
		OpenIABEventManager.transactionRestoredEvent-=TransactionRestoredHandler;
		OpenIABEventManager.restoreSucceededEvent-=RestoreSucceededHandler;
		OpenIABEventManager.restoreFailedEvent-=RestoreFailedHandler;

		// Unbind OpenIAB service
		OnePF.OpenIAB.unbindService();
	}
	#endregion MonoBehaviour

	#region OpenIAB
	/// <summary>
	/// Handles the billing supported handler.
	/// </summary>
	private void BillingSupportedHandler()
	{
		XLog.Out("Payment.BillingSupportedHandler");
		
		// Querying the inventory once billing is confirmed lets owned purchases left from earlier
		// sessions be consumed.
		OnePF.OpenIAB.queryInventory();
	}
	
	/// <summary>
	/// Handles the billing not supported handler.
	/// </summary>
	/// <param name="error">Error.</param>
	private void BillingNotSupportedHandler(string error)
	{
		XLog.Out("Payment.BillingNotSupportedHandler: "+error);
	}
	
	/// <summary>
	/// Handles the query inventory succeeded handler.
	/// </summary>
	/// <param name="inventory">Inventory.</param>
	private void QueryInventorySucceededHandler(OnePF.Inventory inventory)
	{
		XLog.Out("Payment.QueryInventorySucceededHandler");
		
		// invoke OnInventoryQueueSucceded delegate
		if (OnInventoryQueueSucceded!=null)
		{
			// Subscribers see the whole inventory before its owned purchases are sent off to be
			// consumed.
			OnInventoryQueueSucceded(inventory);
		}
		
		// Every owned purchase is consumed, so all products are treated as consumables and none
		// stays owned on the device.
		List<OnePF.Purchase>purchases=inventory.GetAllPurchases().Where(purchase =>
		{	
			return purchase.PurchaseState==PRODUCT_IS_OWNED;
		}).ToList();
		
		purchases.ForEach(purchase => 
		{
			OnePF.OpenIAB.consumeProduct(purchase);
		});
	}
	
	/// <summary>
	/// Handles the query inventory failed handler.
	/// </summary>
	/// <param name="error">Error.</param>
	private void QueryInventoryFailedHandler(string error)
	{
		XLog.Out("Payment.QueryInventoryFailedHandler: "+error);
		
		// invoke OnInventoryQueueFailed delegate
		if (OnInventoryQueueFailed!=null)
		{
			OnInventoryQueueFailed(error);
		}
	}
	
	/// <summary>
	/// Purchases the succeded handler.
	/// </summary>
	/// <param name="purchase">Purchase.</param>
	private void PurchaseSuccededHandler(OnePF.Purchase purchase)
	{
		XLog.Out("Payment.PurchaseSuccededHandler");
		
		// invoke OnPurchaseSucceded delegate
		if (OnPurchaseSucceded!=null)
		{
			// Subscribers must grant the product here; the purchase is consumed right after,
			// whether or not a subscriber is attached.
			OnPurchaseSucceded(purchase);
		}
		
		// Consuming lets the same product be bought again; a failure is only logged by
		// ConsumePurchaseFailedHandler.
		OnePF.OpenIAB.consumeProduct(purchase);
	}
	
	/// <summary>
	/// Handles the purchase failed handler.
	/// </summary>
	/// <param name="errorCode">Error code.</param>
	/// <param name="error">Error.</param>
	private void PurchaseFailedHandler(int errorCode, string error)
	{
		XLog.Out("Payment.PurchaseFailedHandler: "+error);
		
		// invoke OnPurchaseFailed delegate
		if (OnPurchaseFailed!=null)
		{
			OnPurchaseFailed(errorCode, error);
		}
	}
	
	/// <summary>
	/// Handles the consume purchase succeeded handler.
	/// </summary>
	/// <param name="purchase">Purchase.</param>
	private void ConsumePurchaseSucceededHandler(OnePF.Purchase purchase)
	{
		XLog.Out("Payment.ConsumePurchaseSucceededHandler: "+purchase.ToString());
	}
	
	/// <summary>
	/// Handles the consume purchase failed handler.
	/// </summary>
	/// <param name="error">Error.</param>
	private void ConsumePurchaseFailedHandler(string error)
	{
		XLog.Out("Payment.ConsumePurchaseFailedHandler: "+error);
	}

	/// <summary>
	/// Handles the transaction restored handler.
	/// </summary>
	/// <param name="sku">Sku.</param>
	private void TransactionRestoredHandler(string sku)
	{
		XLog.Out("Payment.TransactionRestoredHandler: "+sku);
	}

	/// <summary>
	/// Handles the restore succeeded handler.
	/// </summary>
	private void RestoreSucceededHandler()
	{
		XLog.Out("Payment.RestoreSucceededHandler"); 
	}

	/// <summary>
	/// Handles the restore failed handler.
	/// </summary>
	/// <param name="error">Error.</param>
	private void RestoreFailedHandler(string error)
	{
		XLog.Out("Payment.RestoreFailedHandler");
	}
	#endregion OpenIAB
}
