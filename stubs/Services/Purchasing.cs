// Stand-in for Unity IAP (UnityEngine.Purchasing): a store with no payment behind it. Initialize
// hands the listener a controller with the configured products and a placeholder price each;
// every purchase is answered unpaid (OnPurchaseFailed). Only ReportPurchase, which no part of the
// game calls, makes the store report a purchase to ProcessPurchase.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IPurchasingModule { }
    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedPriceString;
        public string localizedTitle;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase;
        public string receipt;
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();
        public Product[] all => list.ToArray();
        public Product WithID(string id) => list.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public static class UnityPurchasing
    {
        static StubStore store;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            store = new StubStore(listener);
            // Each product's title is simply its id, where a real store supplies a localized title
            // from its own listing.
            foreach (var d in builder.products)
                store.products.list.Add(new Product
                {
                    definition = d, availableToPurchase = true,
                    metadata = new ProductMetadata { localizedPriceString = "$0.00", localizedTitle = d.id }
                });
            // The listener hears OnInitialized before Initialize returns, while Unity IAP reports
            // it later, once the store has answered, so there the code after the Initialize call
            // runs first.
            listener.OnInitialized(store, store);
        }

        // Stands for the store reporting a purchase with the given receipt; never called by the game.
        public static PurchaseProcessingResult ReportPurchase(string productId, string receipt)
        {
            Product product = store.products.WithID(productId);
            product.receipt = receipt;
            return store.listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        class StubStore : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal readonly IStoreListener listener;
            public ProductCollection products { get; } = new ProductCollection();
            public StubStore(IStoreListener listener) { this.listener = listener; }
            public void InitiatePurchase(Product product) => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
            /// <summary>
            /// Restoring reports success at once and replays nothing, where the App Store would
            /// hand each restored purchase to ProcessPurchase.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) => callback(true);
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    // Receipt validation stays in force: with no key to check a receipt against, every receipt
    // is refused.
    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }
        public IPurchaseReceipt[] Validate(string unityIAPReceipt) => throw new IAPSecurityException("Receipt not validated: no store key");
    }

    // Stand-ins for the tangle classes that Unity IAP generates from the store keys: they hold no key.
    public static class GooglePlayTangle
    {
        public static byte[] Data() => new byte[0];
    }

    public static class AppleTangle
    {
        public static byte[] Data() => new byte[0];
    }
}
