// Stand-in for the app store (UnityEngine.Purchasing). It answers unpaid: a purchase fails unless a test's
// own call has put its product in Paid; the Apple extension's restore replays the paid products.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum AppStore { NotSpecified, GooglePlay }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined, UserCancelled }
    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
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
        void RestoreTransactions(Action<bool> callback);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
        public AppStore appStore => Application.platform == RuntimePlatform.Android ? AppStore.GooglePlay : AppStore.NotSpecified;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> m_ids = new List<string>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_ids.Add(id);
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id, storeSpecificId;
    }

    /// <summary>The price is the one a test set in UnityPurchasing.Prices; the price string is empty otherwise.</summary>
    public class ProductMetadata
    {
        internal string m_id;
        public decimal localizedPrice => UnityPurchasing.Prices.TryGetValue(m_id, out var price) ? price : 0;
        public string localizedPriceString => UnityPurchasing.Prices.ContainsKey(m_id) ? "$" + localizedPrice.ToString(CultureInfo.InvariantCulture) : "";
        /// <summary>
        /// This stub always gives USD, while Unity gives the currency code the store reports.
        /// </summary>
        public string isoCurrencyCode => "USD";
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase = true;
    }

    public class ProductCollection
    {
        internal readonly List<Product> m_all = new List<Product>();
        public Product WithID(string id) => m_all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public static class UnityPurchasing
    {
        /// <summary>Set by a test's own call only: the products the store answers as paid, and their prices.</summary>
        public static readonly HashSet<string> Paid = new HashSet<string>();
        public static readonly Dictionary<string, decimal> Prices = new Dictionary<string, decimal>();

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.m_ids);
            EngineHost.Print("store initialized with " + builder.m_ids.Count + " products");
            // This stub calls the listener at once, inside Initialize, while Unity reports
            // initialization later, once the store has answered.
            listener.OnInitialized(store, store);
        }
    }

    class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener m_listener;
        public ProductCollection products { get; } = new ProductCollection();

        public Store(IStoreListener listener, IEnumerable<string> ids)
        {
            m_listener = listener;
            foreach (var id in ids)
                products.m_all.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id }, metadata = new ProductMetadata { m_id = id } });
        }

        /// <summary>The store answers at the next frame.</summary>
        public void InitiatePurchase(Product product) => EngineHost.After(0, () =>
        {
            if (UnityPurchasing.Paid.Contains(product.definition.id))
                Pay(product);
            else
            {
                EngineHost.Print("store: " + product.definition.id + " not paid");
                m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        });

        void Pay(Product product)
        {
            EngineHost.Print("store: " + product.definition.id + " paid");
            // This stub ignores the result of ProcessPurchase, while Unity keeps a Pending
            // purchase open and delivers it again later.
            m_listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        }

        /// <summary>
        /// This stub hands back itself for any extension type, so asking for one it does not
        /// implement throws InvalidCastException.
        /// </summary>
        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

        public void RestoreTransactions(Action<bool> callback)
        {
            products.m_all.Where(p => UnityPurchasing.Paid.Contains(p.definition.id)).ToList().ForEach(Pay);
            EngineHost.Print("store: restored");
            callback(true);
        }
    }
}
