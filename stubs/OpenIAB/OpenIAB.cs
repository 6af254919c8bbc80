// Stand-in for the OpenIAB billing plug-in. It takes no payment: every purchase raises purchaseFailedEvent,
// unless a test's own call to PayNextPurchase has made the next purchase of a mapped SKU a paid one.
using System;
using System.Collections.Generic;

namespace OnePF
{
    public static class OpenIAB
    {
        static readonly Dictionary<string, string> skus = new Dictionary<string, string>();
        static bool nextPurchasePaid;

        /// <summary>
        /// storeName is ignored, so one mapping serves every store, while the real OpenIAB keeps
        /// its mappings per store.
        /// </summary>
        public static void mapSku(string sku, string storeName, string storeSku) => skus[sku] = storeSku;

        /// <summary>
        /// The options are ignored and billing is reported as supported during this call, while the
        /// real OpenIAB connects to a store first and may raise billingNotSupportedEvent.
        /// </summary>
        public static void init(Options options) => OpenIABEventManager.billingSupported();

        public static void purchaseProduct(string sku, string developerPayload)
        {
            if (!skus.ContainsKey(sku))
                OpenIABEventManager.purchaseFailed(-1, "SKU not mapped: " + sku);
            else if (nextPurchasePaid)
            {
                nextPurchasePaid = false;
                OpenIABEventManager.purchaseSucceeded(new Purchase { Sku = sku });
            }
            else
                OpenIABEventManager.purchaseFailed(1, "not paid: " + sku);
        }

        // For tests only.
        internal static void PayNextPurchase() => nextPurchasePaid = true;
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public class Options
    {
        public int checkInventoryTimeoutMs;
        public int discoveryTimeoutMs;
        public bool checkInventory;
        public OptionsVerifyMode verifyMode;
        public Dictionary<string, string> storeKeys;
        public SearchStrategy storeSearchStrategy;
    }

    public enum OptionsVerifyMode
    {
        VERIFY_SKIP
    }

    public enum SearchStrategy
    {
        INSTALLER_THEN_BEST_FIT
    }

    public class Inventory { }

    public class Purchase
    {
        public string Sku { get; internal set; }

        public override string ToString() => "SKU:" + Sku;
    }

    public static class OpenIABEventManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void billingSupported() => billingSupportedEvent?.Invoke();

        internal static void purchaseSucceeded(Purchase purchase) => purchaseSucceededEvent?.Invoke(purchase);

        internal static void purchaseFailed(int errorCode, string error) => purchaseFailedEvent?.Invoke(errorCode, error);
    }
}
