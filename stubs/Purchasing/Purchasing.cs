// Stands in for Unity IAP (UnityEngine.Purchasing): a plain stand-in. The store initialises the configured products with
// fixed stand-in prices and answers every purchase unpaid (PaymentDeclined), unless a test approves the next one.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IPurchasingModule { }

    public abstract class AbstractPurchasingModule : IPurchasingModule { }

    public class StandardPurchasingModule : AbstractPurchasingModule
    {
        static StandardPurchasingModule instance;
        internal static bool approveNext;

        public static StandardPurchasingModule Instance()
        {
            return instance ?? (instance = new StandardPurchasingModule());
        }

        // host: lets exactly the next purchase through (ProcessPurchase). Tests only; the host program never calls it.
        public static void ApproveNextPurchaseForTest() { approveNext = true; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// Both modules are ignored and each call gives a new empty builder; in Unity IAP the
        /// module supplies the store that answers the purchases.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        internal readonly ProductType type;
        public string id { get; private set; }
        internal ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }
        internal ProductMetadata(string price) { localizedPriceString = price; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        /// <summary>
        /// This is always true here; in Unity IAP it reflects what the store reported for the
        /// product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        internal Product(ProductDefinition d, ProductMetadata m) { definition = d; metadata = m; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public abstract class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            for (int i = 0; i < builder.products.Count; i++)
            {
                // The price comes from the product's position, not from a store: the first
                // configured product gets "US$ 0.99" and the second "US$ 1.99". Unity IAP takes
                // localizedPriceString from the store.
                string price = string.Format(CultureInfo.InvariantCulture, "US$ {0:0.00}", i + 0.99);
                store.products.all.Add(new Product(builder.products[i], new ProductMetadata(price)));
                Debug.Log("Purchasing: product " + builder.products[i].id + " " + price);
            }
            if (store.products.all.Count == 0)
            {
                Debug.Log("Purchasing: no products, initialisation failed");
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            Debug.Log("Purchasing: initialised");
            listener.OnInitialized(store, store);
        }

        sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            readonly ProductCollection collection = new ProductCollection();

            internal Store(IStoreListener listener) { this.listener = listener; }

            public ProductCollection products { get { return collection; } }

            public void InitiatePurchase(Product product)
            {
                if (product == null || !collection.all.Contains(product))
                {
                    Debug.Log("Purchasing: unknown product, purchase failed");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (StandardPurchasingModule.approveNext)
                {
                    StandardPurchasingModule.approveNext = false;
                    Debug.Log("Purchasing: " + product.definition.id + " purchased");
                    // The Complete or Pending result is dropped, and this controller has no
                    // ConfirmPendingPurchase, which Unity IAP's controller has.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                    return;
                }
                Debug.Log("Purchasing: " + product.definition.id + " purchase failed: PaymentDeclined");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }

            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("Purchasing: nothing to restore");
                if (callback != null) callback(false);
            }
        }
    }
}
