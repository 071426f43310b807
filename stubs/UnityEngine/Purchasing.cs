// Stand-in for the Unity engine's in-app purchasing: products load from the configuration, and every purchase fails
// as not paid, unless a test sets Engine.PaidPurchaseReceipt. Callbacks come on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;
using UnityEngine.StandIn;

namespace UnityEngine.Purchasing.Extension
{
    /// <summary>
    /// Passes product definitions from ConfigurationBuilder to a private StoreController, which
    /// Initialize posts to the listener as both controller and extension provider. Each purchase is
    /// settled in a posted callback. A product still awaiting ConfirmPendingPurchase fails as
    /// pending, and a null receipt fails as declined. Otherwise the product gets the receipt and a
    /// new transaction id before ProcessPurchase, and it stays pending if that returns Pending.
    /// </summary>
    public interface IPurchasingModule { }
    public interface IStoreExtension { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
        public ProductDefinition(string id, ProductType type) : this(id, id, type) { }
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    // No store answers here, so no price is known.
    public class ProductMetadata
    {
        public string localizedPriceString { get; } = "";
        public string isoCurrencyCode { get; } = "";
        public decimal localizedPrice { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        readonly Product[] m_All;
        internal ProductCollection(IEnumerable<Product> products) { m_All = products.ToArray(); }
        public Product[] all => m_All;
        public Product WithID(string id) => m_All.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public interface IAppleExtensions : IStoreExtension
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => s_Instance;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();
        ConfigurationBuilder() { }
        /// <summary>
        /// The modules are ignored here and every call gives a new empty builder, unlike Unity,
        /// where the module chooses the store that purchases go to.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProducts(IEnumerable<ProductDefinition> products) { m_Products.AddRange(products); return this; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StoreController(listener, builder.m_Products);
            Engine.Post(() => listener.OnInitialized(controller, controller));
        }

        // The store: no apple extension; a purchase is paid only when Engine.PaidPurchaseReceipt gives a receipt.
        sealed class StoreController : IStoreController, IExtensionProvider
        {
            readonly IStoreListener m_Listener;
            readonly HashSet<Product> m_Pending = new HashSet<Product>();
            public ProductCollection products { get; }

            public StoreController(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
            {
                m_Listener = listener;
                products = new ProductCollection(definitions.GroupBy(d => d.id).Select(g => new Product(g.First())));
            }

            public T GetExtension<T>() where T : IStoreExtension => default(T);

            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                if (product == null) { Engine.Post(() => m_Listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable)), PurchaseFailureReason.ProductUnavailable)); return; }
                InitiatePurchase(product);
            }

            public void InitiatePurchase(Product product)
            {
                Engine.Post(() =>
                {
                    if (m_Pending.Contains(product)) { m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending); return; }
                    var receipt = Engine.PaidPurchaseReceipt?.Invoke(product);
                    if (receipt == null) { m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                    product.receipt = receipt;
                    product.transactionID = Guid.NewGuid().ToString("N");
                    if (m_Listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending) m_Pending.Add(product);
                });
            }

            public void ConfirmPendingPurchase(Product product) => m_Pending.Remove(product);
        }
    }
}
