// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing stand-in that never charges and declines every purchase a test has not approved.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Object = UnityEngine.Object;

// ---------------------------------------------------------------------------------------------
// Host/test-facing API (FakeStore, below):
//   FakeStore.Prices                  id -> localized price string ("$1.99"); the host fills it.
//                                     Products not listed have no price (localizedPriceString "")
//                                     and are not available to purchase.
//   FakeStore.ApproveNextPurchase(id) FOR TESTS ONLY: the next purchase of that product succeeds.
//   FakeStore.ClearApprovals()        FOR TESTS ONLY: drops approvals not used yet.
// Nothing else approves a purchase: no setting, environment variable or date. Every other
// purchase is answered OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined).
// Script-facing flow: UnityPurchasing.Initialize(listener, ConfigurationBuilder
// .Instance(StandardPurchasingModule.Instance()).AddProduct(id, ProductType.NonConsumable)); on
// the next frame the listener gets OnInitialized(controller, extensions), or
// OnInitializeFailed(NoProductsAvailable) when no product is in the catalogue.
// controller.products.WithID(id).metadata.localizedPriceString / localizedPrice / isoCurrencyCode;
// controller.InitiatePurchase(id): on the next frame ProcessPurchase(args) (approved) or
// OnPurchaseFailed(product, reason).
// ---------------------------------------------------------------------------------------------

namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider { }

    public interface IPurchasingModule { }

    public enum InitializationFailureReason { NoProductsAvailable }

    public enum PurchaseFailureReason { ExistingPurchasePending, ProductUnavailable, PaymentDeclined }

    public enum PurchaseProcessingResult { Complete }

    public enum ProductType { NonConsumable }

    public partial class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; }
        public ProductType type { get; }
    }

    public partial class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "";
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; } = "";
    }

    public partial class Product
    {
        internal Product(ProductDefinition definition) => this.definition = definition;

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase { get; internal set; }
    }

    public partial class ProductCollection
    {
        private readonly List<Product> list;

        internal ProductCollection(IEnumerable<Product> products) => list = products.ToList();

        /// <summary>The product with that id, or null.</summary>
        public Product WithID(string id) => list.FirstOrDefault(p => p.definition.id == id);
    }

    public partial class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) => purchasedProduct = product;

        public Product purchasedProduct { get; }
    }

    public partial class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        private StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance() => instance;
    }

    public partial class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        private ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) =>
            new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (!definitions.Any(d => d.id == id)) definitions.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static partial class UnityPurchasing
    {
        /// <summary>Answers the listener on the next frame (see the notes at the top of this file).</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null || builder == null) throw new ArgumentNullException(listener == null ? "listener" : "builder");
            var products = builder.definitions.Select(FakeStore.Describe).ToList();
            Debug.Log("[billing] initialise " + string.Join(", ", products.Select(p => p.definition.id)));
            FakeStore.StoreRunner.Answer(listener, () =>
            {
                if (!products.Any(p => p.availableToPurchase))
                {
                    Debug.Log("[billing] initialise failed: no products available");
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                listener.OnInitialized(new FakeStore.Controller(listener, products), new FakeStore.Extensions());
            });
        }
    }

    /// <summary>The fake store behind UnityPurchasing; see the notes at the top of this file.</summary>
    public static partial class FakeStore
    {
        /// <summary>Product id -> localized price string, set by the host before the store initialises.</summary>
        public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();

        private static readonly List<string> approvals = new List<string>();

        /// <summary>FOR TESTS ONLY: the next purchase of <paramref name="productId"/> is approved (once).</summary>
        public static void ApproveNextPurchase(string productId)
        {
            lock (approvals) approvals.Add(productId);
        }

        /// <summary>FOR TESTS ONLY: forgets approvals no purchase has used.</summary>
        public static void ClearApprovals()
        {
            lock (approvals) approvals.Clear();
        }

        private static bool TakeApproval(string productId)
        {
            lock (approvals) return approvals.Remove(productId);
        }

        internal static Product Describe(ProductDefinition definition)
        {
            var product = new Product(definition);
            if (Prices.TryGetValue(definition.id, out string price) && !string.IsNullOrEmpty(price))
            {
                product.availableToPurchase = true;
                product.metadata.localizedPriceString = price;
                product.metadata.localizedPrice = ParsePrice(price);
                product.metadata.isoCurrencyCode = "USD";
            }
            return product;
        }

        private static decimal ParsePrice(string text)
        {
            string digits = new string(text.Where(c => char.IsDigit(c) || c == '.').ToArray());
            return decimal.TryParse(digits, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal value) ? value : 0m;
        }

        internal sealed class Extensions : IExtensionProvider { }

        internal sealed class Controller : IStoreController
        {
            private readonly IStoreListener listener;
            private Product inFlight;

            internal Controller(IStoreListener listener, List<Product> products)
            {
                this.listener = listener;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                if (product == null)
                {
                    Debug.Log("[billing] purchase " + productId + ": unknown product");
                    var unknown = new Product(new ProductDefinition(productId, ProductType.NonConsumable));
                    StoreRunner.Answer(listener, () => listener.OnPurchaseFailed(unknown, PurchaseFailureReason.ProductUnavailable));
                    return;
                }
                InitiatePurchase(product);
            }

            private void InitiatePurchase(Product product)
            {
                string id = product.definition.id;
                if (inFlight != null)
                {
                    Debug.Log("[billing] purchase " + id + ": another purchase is pending");
                    StoreRunner.Answer(listener, () => listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
                    return;
                }
                if (!product.availableToPurchase)
                {
                    Debug.Log("[billing] purchase " + id + ": not available");
                    StoreRunner.Answer(listener, () => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                    return;
                }
                inFlight = product;
                Debug.Log("[billing] purchase " + id + " requested");
                StoreRunner.Answer(listener, () => Answer(product));
            }

            private void Answer(Product product)
            {
                string id = product.definition.id;
                if (!TakeApproval(id))
                {
                    inFlight = null;
                    Debug.Log("[billing] purchase " + id + " declined");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                inFlight = null;
                Debug.Log("[billing] purchase " + id + " approved (test approval)");
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }

        /// <summary>Runs store answers on the next frame; answers to a listener destroyed meanwhile are dropped.</summary>
        internal sealed class StoreRunner : HiddenRunner<StoreRunner>
        {
            internal static void Answer(IStoreListener listener, Action answer) =>
                Later(() =>
                {
                    if (listener is Object o && o == null) return;
                    answer();
                });
        }
    }
}
