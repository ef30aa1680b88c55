// Stands in for the engine's in-app purchasing library (UnityEngine.Purchasing): a fake store with the
// types src/Lanlemex/PurchaseManager.cs and UIPurchaseCanvas.cs use (called members only).
// The store initialises with the products the code configures (title and description are the product id,
// the price an invented plain string), a purchase answers unpaid (OnPurchaseFailed, PaymentDeclined) and a
// restore finds nothing (callback true, no purchase). Answers come on the next frame, as from a real store.
// Only a test's own call, FakeStore.PayNextPurchaseForTest(), makes the next purchase pay. No receipt, key
// or check is made up.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum InitializationFailureReason { }

    public enum PurchaseFailureReason { ProductUnavailable = 2, UserCancelled = 4, PaymentDeclined = 5 }

    /// <summary>What the game implements to hear from the store.</summary>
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

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        /// <summary>The fake store has nothing to restore: the callback gets true and no purchase follows.</summary>
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IStoreConfiguration { }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        /// <summary>Ignored: the fake store checks nothing.</summary>
        void SetPublicKey(string key);
    }

    public interface IPurchasingModule { }

    public sealed class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        StandardPurchasingModule() { }
        public static StandardPurchasingModule Instance() => instance;
    }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    /// <summary>Store-specific ids of a product; filled by a collection initializer { id, store, store... }.</summary>
    public sealed class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (var s in stores) byStore[s] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => byStore.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        readonly StoreConfiguration configuration = new StoreConfiguration();

        ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        /// <summary>The store's settings of that kind (the fake store keeps none).</summary>
        public T Configure<T>() where T : IStoreConfiguration => (T)(object)configuration;

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, type));
            return this;
        }

        sealed class StoreConfiguration : IGooglePlayConfiguration
        {
            public void SetPublicKey(string key) { }
        }
    }

    public sealed class ProductDefinition
    {
        public string id { get; }
        public ProductType type { get; }
        internal ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public sealed class ProductMetadata
    {
        public string localizedPriceString { get; }
        public string localizedTitle { get; }
        public string localizedDescription { get; }
        internal ProductMetadata(string price, string title, string description)
        {
            localizedPriceString = price;
            localizedTitle = title;
            localizedDescription = description;
        }
    }

    public sealed class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; }
        /// <summary>False, unless this product was paid through FakeStore.PayNextPurchaseForTest.</summary>
        public bool hasReceipt { get; internal set; }

        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = true;
        }

        public override string ToString() => "Product(" + definition.id + ")";
    }

    public sealed class ProductCollection
    {
        public Product[] all { get; }
        internal ProductCollection(Product[] all) { this.all = all; }
    }

    public sealed class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public static class UnityPurchasing
    {
        /// <summary>Starts the fake store with the builder's products; listener.OnInitialized follows on the next frame.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) => FakeStore.Initialize(listener, builder);
    }

    /// <summary>The fake store behind UnityPurchasing, and its test hook.</summary>
    public static class FakeStore
    {
        static bool payNext;

        static FakeStore()
        {
            Engine.Resetting += () => payNext = false;
        }

        /// <summary>Test hook: the next InitiatePurchase pays (ProcessPurchase is called) instead of being declined.
        /// Nothing in the game or the host calls this; only a test does.</summary>
        public static void PayNextPurchaseForTest() => payNext = true;

        internal static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = new List<Product>();
            foreach (var d in builder.products)
                products.Add(new Product(d, new ProductMetadata(PriceOf(d.id), d.id, d.id)));
            var store = new Store(listener, new ProductCollection(products.ToArray()));
            Console.Out.WriteLine("[store] initialize " + products.Count + " products");
            Later(() => Call(listener, () => listener.OnInitialized(store, store)));
        }

        /// <summary>An invented plain price: an id ending in ".N" costs N - 0.01 dollars, any other "$0.99".</summary>
        static string PriceOf(string id)
        {
            int dot = id.LastIndexOf('.');
            if (dot >= 0 && int.TryParse(id.Substring(dot + 1), NumberStyles.None, CultureInfo.InvariantCulture, out int n) && n > 0)
                return "$" + (n - 0.01m).ToString("0.00", CultureInfo.InvariantCulture);
            return "$0.99";
        }

        /// <summary>Runs the action on the next frame (through the engine's frame tick).</summary>
        static void Later(Action action) => Engine.NextFrame(action);


        /// <summary>Skips a listener that has been destroyed in the meantime.</summary>
        static void Call(IStoreListener listener, Action call)
        {
            if (listener is Object o && o == null) return;
            call();
        }

        sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; }

            internal Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public void InitiatePurchase(Product product)
            {
                bool known = product != null && Array.IndexOf(products.all, product) >= 0;
                bool pay = known && payNext;
                if (pay) payNext = false;
                string id = product?.definition.id ?? "(null)";
                Console.Out.WriteLine("[store] purchase " + id + (pay ? " paid (test)" : known ? " declined" : " unavailable"));
                Later(() => Call(listener, () =>
                {
                    if (pay)
                    {
                        product.hasReceipt = true;
                        listener.ProcessPurchase(new PurchaseEventArgs(product));
                    }
                    else listener.OnPurchaseFailed(product, known ? PurchaseFailureReason.PaymentDeclined : PurchaseFailureReason.ProductUnavailable);
                }));
            }

            public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default;

            public void RestoreTransactions(Action<bool> callback)
            {
                Console.Out.WriteLine("[store] restore: nothing to restore");
                Later(() => callback?.Invoke(true));
            }
        }
    }
}
