// Stand-in for the OpenIAB billing plugin (namespace OnePF and the global OpenIABEventManager).
// Billing answers unpaid: init succeeds (billingSupportedEvent), the inventory holds nothing bought,
// and a purchase raises purchaseFailedEvent (code 3, billing unavailable); consumeProduct consumes
// an owned purchase (consumePurchaseSucceededEvent) and fails for any other.
// TEST HOOK: UnityEngine.StandIn.Billing.ApproveNextPurchase() is for tests only: each call lets
// exactly one following purchaseProduct succeed (purchaseSucceededEvent; the purchase is owned
// until consumed). Nothing else (no setting, start or date) makes a purchase succeed.
// The events are raised from the frame loop, as the plugin's messages to its manager object came.
using System;
using System.Collections.Generic;
using System.Linq;
using OnePF;
using UnityEngine;
using UnityEngine.StandIn;

namespace OnePF
{
    public enum OptionsVerifyMode
    {
        VERIFY_ONLY_KNOWN
    }

    public enum SearchStrategy
    {
        INSTALLER_THEN_BEST_FIT
    }

    public class Options
    {
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
        public OptionsVerifyMode verifyMode;
        public SearchStrategy storeSearchStrategy;
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
        public const string STORE_APTOIDE = "cm.aptoide.pt";
        public const string STORE_APPLAND = "Appland";
        public const string STORE_SAMSUNG = "com.samsung.apps";
    }

    public class Purchase
    {
        public string Sku { get; internal set; }

        /// <summary>0: purchased.</summary>
        public int PurchaseState { get; internal set; }

        public override string ToString() => "Purchase(sku=" + Sku + ", state=" + PurchaseState + ")";
    }

    public class Inventory
    {
        readonly List<Purchase> mPurchases;

        internal Inventory(IEnumerable<Purchase> purchases)
        {
            mPurchases = purchases.ToList();
        }

        public List<Purchase> GetAllPurchases() => mPurchases.ToList();
    }

    public static class OpenIAB
    {
        internal static int sApproved;
        static readonly List<Purchase> sOwned = new List<Purchase>();

        public static void mapSku(string sku, string storeName, string storeSku)
        {
        }

        public static void init(Options options)
        {
            Debug.Log("OpenIAB.init: " + string.Join(", ", options.storeKeys.Keys));
            Raise(OpenIABEventManager.BillingSupported);
        }

        public static void queryInventory()
        {
            var inventory = new Inventory(sOwned);
            Raise(() => OpenIABEventManager.QueryInventorySucceeded(inventory));
        }

        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            if (sApproved > 0)
            {
                sApproved--;
                var purchase = new Purchase { Sku = sku, PurchaseState = 0 };
                sOwned.Add(purchase);
                Debug.Log("OpenIAB.purchaseProduct: " + sku + ": bought (approved by a test)");
                Raise(() => OpenIABEventManager.PurchaseSucceeded(purchase));
                return;
            }
            Debug.Log("OpenIAB.purchaseProduct: " + sku + ": failed, not paid");
            Raise(() => OpenIABEventManager.PurchaseFailed(3, "Billing unavailable"));
        }

        public static void consumeProduct(Purchase purchase)
        {
            bool owned = sOwned.Remove(purchase);
            Debug.Log("OpenIAB.consumeProduct: " + purchase + (owned ? "" : ": failed, not owned"));
            if (owned) Raise(() => OpenIABEventManager.ConsumeSucceeded(purchase));
            else Raise(() => OpenIABEventManager.ConsumeFailed("Item not owned"));
        }

        public static void unbindService() => Debug.Log("OpenIAB.unbindService");

        static void Raise(Action raise) => Engine.Schedule(0f, raise);
    }
}

public class OpenIABEventManager : MonoBehaviour
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<Inventory> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<Purchase> purchaseSucceededEvent;
    public static event Action<int, string> purchaseFailedEvent;
    public static event Action<Purchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;
    public static event Action<string> transactionRestoredEvent;
    public static event Action restoreSucceededEvent;
    public static event Action<string> restoreFailedEvent;

    internal static void BillingSupported() => billingSupportedEvent?.Invoke();
    internal static void QueryInventorySucceeded(Inventory inventory) => queryInventorySucceededEvent?.Invoke(inventory);
    internal static void PurchaseSucceeded(Purchase purchase) => purchaseSucceededEvent?.Invoke(purchase);
    internal static void PurchaseFailed(int code, string error) => purchaseFailedEvent?.Invoke(code, error);
    internal static void ConsumeSucceeded(Purchase purchase) => consumePurchaseSucceededEvent?.Invoke(purchase);
    internal static void ConsumeFailed(string error) => consumePurchaseFailedEvent?.Invoke(error);
}

namespace UnityEngine.StandIn
{
    /// <summary>For tests only: the billing stand-in's one way to a successful purchase.</summary>
    public static class Billing
    {
        /// <summary>Lets exactly one following purchase succeed (calls add up).</summary>
        public static void ApproveNextPurchase() => OpenIAB.sApproved++;
    }
}
