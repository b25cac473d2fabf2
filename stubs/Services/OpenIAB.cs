// Stand-in for the OpenIAB billing plug-in (OnePF) and its global OpenIABEventManager events. Nothing is paid here:
// a purchase fails and the inventory holds no purchase. Only a test's own call to MarkPaidForTest makes a SKU paid.
using System;
using System.Collections.Generic;

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_ONLY_KNOWN }

    public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

    public class Options
    {
        public int checkInventoryTimeoutMs, discoveryTimeoutMs;
        public bool checkInventory;
        public string[] availableStoreNames, prefferedStoreNames;
        public OptionsVerifyMode verifyMode;
        public SearchStrategy storeSearchStrategy;
        public Dictionary<string, string> storeKeys;
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public class Purchase
    {
        public string Sku { get; set; }
    }

    public class Inventory
    {
        readonly List<Purchase> mPurchases = new List<Purchase>();
        internal Inventory(IEnumerable<string> skus) { foreach (var sku in skus) mPurchases.Add(new Purchase { Sku = sku }); }
        public List<Purchase> GetAllPurchases() { return mPurchases; }
    }

    public static class OpenIAB
    {
        static readonly HashSet<string> sPaid = new HashSet<string>();

        /// <summary>For tests only: the store then answers this SKU as paid.</summary>
        public static void MarkPaidForTest(string sku) { sPaid.Add(sku); }

        internal static void ClearPaid() { sPaid.Clear(); }

        public static void mapSku(string sku, string storeName, string storeSku) { }

        public static void init(Options options)
        {
            if (OpenIABEventManager.billingSupportedEvent != null) OpenIABEventManager.billingSupportedEvent();
        }

        public static void queryInventory(string[] skus)
        {
            var owned = new List<string>();
            foreach (var sku in skus) if (sPaid.Contains(sku)) owned.Add(sku);
            if (OpenIABEventManager.queryInventorySucceededEvent != null)
                OpenIABEventManager.queryInventorySucceededEvent(new Inventory(owned));
        }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            if (sPaid.Contains(sku))
            {
                if (OpenIABEventManager.purchaseSucceededEvent != null) OpenIABEventManager.purchaseSucceededEvent(new Purchase { Sku = sku });
            }
            else if (OpenIABEventManager.purchaseFailedEvent != null)
            {
                OpenIABEventManager.purchaseFailedEvent(1, "Purchase not paid: " + sku);
            }
        }

        /// <summary>A consumed purchase is gone: it must be paid again.</summary>
        public static void consumeProduct(Purchase purchase)
        {
            sPaid.Remove(purchase.Sku);
            if (OpenIABEventManager.consumePurchaseSucceededEvent != null) OpenIABEventManager.consumePurchaseSucceededEvent(purchase);
        }
    }
}

public static class OpenIABEventManager
{
    public static Action billingSupportedEvent;
    public static Action<string> billingNotSupportedEvent;
    public static Action<OnePF.Inventory> queryInventorySucceededEvent;
    public static Action<string> queryInventoryFailedEvent;
    public static Action<OnePF.Purchase> purchaseSucceededEvent;
    public static Action<int, string> purchaseFailedEvent;
    public static Action<OnePF.Purchase> consumePurchaseSucceededEvent;
    public static Action<string> consumePurchaseFailedEvent;
}
