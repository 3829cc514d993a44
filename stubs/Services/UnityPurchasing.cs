// Stand-in for Unity IAP (UnityEngine.Purchasing): the store initializes with the products added to the
// ConfigurationBuilder, each at the price of the game's own product data; nothing is owned; every purchase
// is declined as unpaid unless a test has called UnityPurchasing.TestApprove for that product.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public interface IPurchasingModule { }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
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
        static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();

        StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance() { return _instance; }
    }

    public class ConfigurationBuilder
    {
        readonly List<ProductDefinition> _products = new List<ProductDefinition>();

        ConfigurationBuilder() { }

        internal IEnumerable<ProductDefinition> Products { get { return _products; } }

        /// <summary>
        /// The modules are ignored here; in Unity IAP they choose the store that the builder is set
        /// up for.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            _products.RemoveAll(p => p.id == id);
            _products.Add(new ProductDefinition(id, id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
        public string localizedDescription { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        /// <summary>
        /// This is always true here; in Unity IAP it depends on what the store reports for the
        /// product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public bool hasReceipt { get; internal set; }
    }

    public class ProductCollection
    {
        readonly Product[] _products;

        internal ProductCollection(Product[] products) { _products = products; }

        public Product[] all { get { return _products; } }

        public Product WithID(string id) { return _products.FirstOrDefault(p => p.definition.id == id); }

        public Product WithStoreSpecificID(string id) { return _products.FirstOrDefault(p => p.definition.storeSpecificId == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

        public Product purchasedProduct { get; private set; }
    }

    public static class UnityPurchasing
    {
        static readonly Dictionary<string, int> _approvals = new Dictionary<string, int>();

        /// <summary>Initializes at once: OnInitialized with the builder's products, or OnInitializeFailed when it has none.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // This call runs synchronously; in Unity IAP, initialization is asynchronous and the
            // listener is called later, after the store answers.
            var products = builder.Products.Select(d => new Product(d, StoreMetadata(d))).ToArray();
            if (products.Length == 0)
            {
                Debug.Log("UnityPurchasing: no products to sell, initialization failed");
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            Debug.Log("UnityPurchasing: store initialized with " + products.Length + " products: " + string.Join(", ", products.Select(p => p.definition.id)));
            listener.OnInitialized(new StoreController(listener, products), new ExtensionProvider());
        }

        /// <summary>
        /// For tests only, and called by nothing else: the next purchase of productId is paid and
        /// succeeds. Each call approves one purchase; without it every purchase is declined.
        /// </summary>
        public static void TestApprove(string productId)
        {
            int count;
            _approvals.TryGetValue(productId, out count);
            _approvals[productId] = count + 1;
        }

        internal static bool TakeApproval(string productId)
        {
            int count;
            if (!_approvals.TryGetValue(productId, out count)) return false;
            if (count <= 1) _approvals.Remove(productId);
            else _approvals[productId] = count - 1;
            return true;
        }

        /// <summary>
        /// The price that the store console holds for a product: the game's own product data (an asset
        /// in Resources with this StoreSKU and a Price in cents), as the store was set up from it.
        /// </summary>
        static ProductMetadata StoreMetadata(ProductDefinition definition)
        {
            var cents = 0;
            foreach (var file in System.IO.Directory.Exists(Resources.Root) ? System.IO.Directory.GetFiles(Resources.Root, "*.json", System.IO.SearchOption.AllDirectories) : new string[0])
            {
                using (var doc = System.Text.Json.JsonDocument.Parse(System.IO.File.ReadAllText(file)))
                {
                    var found = FindPrice(doc.RootElement, definition.id);
                    if (found.HasValue) { cents = found.Value; break; }
                }
            }
            var price = cents / 100m;
            // The title and description are the product id and the currency is always USD; in
            // Unity IAP these come from the store.
            return new ProductMetadata("$" + price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), definition.id, definition.id, "USD", price);
        }

        static int? FindPrice(System.Text.Json.JsonElement e, string sku)
        {
            if (e.ValueKind == System.Text.Json.JsonValueKind.Object)
            {
                System.Text.Json.JsonElement v, p;
                if (e.TryGetProperty("StoreSKU", out v) && v.ValueKind == System.Text.Json.JsonValueKind.String && v.GetString() == sku && e.TryGetProperty("Price", out p)) return p.GetInt32();
                foreach (var prop in e.EnumerateObject()) { var r = FindPrice(prop.Value, sku); if (r.HasValue) return r; }
            }
            else if (e.ValueKind == System.Text.Json.JsonValueKind.Array)
            {
                foreach (var item in e.EnumerateArray()) { var r = FindPrice(item, sku); if (r.HasValue) return r; }
            }
            return null;
        }

        sealed class StoreController : IStoreController
        {
            readonly IStoreListener _listener;

            internal StoreController(IStoreListener listener, Product[] products)
            {
                _listener = listener;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                // This method runs synchronously, and each listener callback fires before it
                // returns; in Unity IAP the purchase goes through the store first and the listener
                // is called later.
                if (product == null || !products.all.Contains(product) || !product.availableToPurchase)
                {
                    Debug.Log("UnityPurchasing: purchase failed, product unavailable: " + (product == null ? "null" : product.definition.id));
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (!TakeApproval(product.definition.id))
                {
                    Debug.Log("UnityPurchasing: purchase of " + product.definition.id + " declined: not paid");
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                Debug.Log("UnityPurchasing: purchase of " + product.definition.id + " paid (approved by a test)");
                if (product.definition.type != ProductType.Consumable) product.hasReceipt = true;
                // The result is only logged, so a Pending result leaves nothing waiting here;
                // Unity IAP keeps such a purchase until it is confirmed.
                var result = _listener.ProcessPurchase(new PurchaseEventArgs(product));
                Debug.Log("UnityPurchasing: purchase of " + product.definition.id + " processed: " + result);
            }
        }

        /// <summary>The store's extensions; Apple's restore finds nothing, since nothing is owned.</summary>
        sealed class ExtensionProvider : IExtensionProvider, IAppleExtensions
        {
            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T extension ? extension : default(T);
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("UnityPurchasing: restore transactions, nothing to restore");
                callback(true);
            }
        }
    }
}
