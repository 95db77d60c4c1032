// Stand-in for the OpenIAB (OnePF) billing plug-in. A purchase answers unpaid unless a test's own
// call to PayForTests has set it to pay.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_EVERYTHING, VERIFY_SKIP, VERIFY_ONLY_KNOWN }

    public enum SearchStrategy { INSTALLER, BEST_FIT, INSTALLER_THEN_BEST_FIT }

    public class Options
    {
        public int checkInventoryTimeoutMs;
        public int discoveryTimeoutMs;
        public bool checkInventory;
        public OptionsVerifyMode verifyMode;
        public string[] prefferedStoreNames;
        public string[] availableStoreNames;
        public Dictionary<string, string> storeKeys;
        public SearchStrategy storeSearchStrategy;
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
        public const string STORE_YANDEX = "com.yandex.store";
        public const string STORE_SLIDEME = "com.slideme.sam.manager";
    }

    public class Inventory { }

    public class Purchase
    {
        public string Sku { get; set; }
        public override string ToString() => "Purchase " + Sku;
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

        internal static void BillingSupported() => billingSupportedEvent?.Invoke();
        internal static void PurchaseSucceeded(Purchase p) => purchaseSucceededEvent?.Invoke(p);
        internal static void PurchaseFailed(int code, string message) => purchaseFailedEvent?.Invoke(code, message);
    }

    public static class OpenIAB
    {
        static bool paying;

        /// <summary>Only a test calls this: the store then pays for each purchase.</summary>
        public static void PayForTests(bool pay) => paying = pay;

        public static void mapSku(string sku, string storeName, string storeSku) { }

        /// <summary>
        /// Options are ignored and billing is reported as supported at once; the library connects
        /// to a store and can report billingNotSupported.
        /// </summary>
        public static void init(Options options) => OpenIABEventManager.BillingSupported();

        /// <summary>
        /// Answers at once and fails with code 1 unless PayForTests(true) was called; the library
        /// opens the store's purchase flow.
        /// </summary>
        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            if (paying) OpenIABEventManager.PurchaseSucceeded(new Purchase { Sku = sku });
            else OpenIABEventManager.PurchaseFailed(1, "Purchase of " + sku + " not paid");
        }
    }
}
