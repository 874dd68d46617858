// Billing stand-in for Unity IAP (UnityEngine.Purchasing). It answers unpaid: no receipts, and a
// purchase ends in OnPurchaseFailed. Only a test's own call sets approvePurchases (a paid purchase
// gets a receipt and ProcessPurchase) or failInitialize (OnInitializeFailed).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { }

    public class ProductDefinition { public string id; public ProductType type; }
    public class ProductMetadata { public string localizedTitle; }
    public class PurchaseEventArgs { public Product purchasedProduct; }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase = true;
        public bool hasReceipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        public Product[] all;
        public Product WithID(string id) { return Array.Find(all, p => p.definition.id == id); }
    }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    /// <summary>A product's id in each store.</summary>
    public class IDs : IEnumerable
    {
        Dictionary<string, string> m_ids = new Dictionary<string, string>();
        public void Add(string id, string store) { m_ids[store] = id; }
        public IEnumerator GetEnumerator() { return m_ids.GetEnumerator(); }
    }

    public class ConfigurationBuilder
    {
        internal List<Product> m_products = new List<Product>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // storeIDs is ignored here and the title is the product id itself; the real builder
            // keeps each store's id, and titles come from the store.
            m_products.Add(new Product { definition = new ProductDefinition { id = id, type = type }, metadata = new ProductMetadata { localizedTitle = id } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static bool approvePurchases, failInitialize;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (failInitialize) { listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable); return; }
            Store store = new Store { m_listener = listener, products = new ProductCollection { all = builder.m_products.ToArray() } };
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider
        {
            internal IStoreListener m_listener;
            public ProductCollection products { get; set; }

            public void InitiatePurchase(Product product)
            {
                if (!approvePurchases) { m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                product.hasReceipt = true;
                product.transactionID = Guid.NewGuid().ToString();
                // The PurchaseProcessingResult returned is ignored here; in Unity IAP, Pending
                // keeps the transaction open until it is confirmed.
                m_listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }
        }
    }
}
