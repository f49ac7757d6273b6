// Stand-in for the engine's in-app purchasing service. The host gives it a catalog; it answers
// unpaid: no product has a receipt and every purchase fails. Only a test's own call to
// CompletePurchase delivers a product.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IGooglePlayConfiguration
    {
        void SetPublicKey(string key);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder : IGooglePlayConfiguration
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public T Configure<T>() => (T)(object)this;

        /// <summary>
        /// The key is ignored in this stub, unlike Unity's Google Play configuration, which keeps
        /// it for the store.
        /// </summary>
        public void SetPublicKey(string key)
        {
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedTitle;
        public string localizedDescription;
        public string localizedPriceString;

        public ProductMetadata(string title, string description, string price)
        {
            localizedTitle = title;
            localizedDescription = description;
            localizedPriceString = price;
        }
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase;
        public bool hasReceipt;
    }

    public class ProductCollection
    {
        public Product[] all;

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// The products the store sells, as the host gives them, each under the last part of its
        /// ID (the part after a dot); the builder's other products are not available.
        /// </summary>
        public static Dictionary<string, ProductMetadata> catalog = new Dictionary<string, ProductMetadata>();

        internal static Store store;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            store = new Store(listener, builder.definitions);
            // The listener hears of success at once, inside Initialize, unlike Unity's purchasing
            // service, which starts asynchronously and calls back later or reports a failure.
            listener.OnInitialized(store, store);
        }

        /// <summary>
        /// For tests only: the payment goes through, the product gets its receipt and is handed to
        /// the game.
        /// </summary>
        public static void CompletePurchase(string key)
        {
            Product product = store.products.all.First(p => Store.Listed(p.definition.id) == key);
            product.hasReceipt = true;
            store.listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        }
    }

    class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        internal readonly IStoreListener listener;

        public ProductCollection products { get; }

        internal Store(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            products = new ProductCollection
            {
                all = definitions.Select(d => new Product
                {
                    definition = d,
                    metadata = Listed(d.id) is string key ? UnityPurchasing.catalog[key] : new ProductMetadata(d.id, "", ""),
                    availableToPurchase = Listed(d.id) is not null
                }).ToArray()
            };
        }

        /// <summary>
        /// The catalog key that the ID ends with, or null.
        /// </summary>
        internal static string Listed(string id) => UnityPurchasing.catalog.Keys.FirstOrDefault(k => id == k || id.EndsWith("." + k));

        public void InitiatePurchase(Product product)
        {
            Debug.Log("Store: payment for " + product.definition.id + " declined");
            listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        public T GetExtension<T>() => (T)(object)this;

        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (Product product in products.all.Where(p => p.hasReceipt))
            {
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }
            callback(true);
        }
    }
}
