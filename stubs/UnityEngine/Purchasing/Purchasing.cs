// Stand-in for Unity IAP (UnityEngine.Purchasing): a local store that answers unpaid (not the package).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum FakeStoreUIMode
    {
        StandardUser
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        Unknown
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithStoreSpecificID(string id)
        {
            return all.Find(p => p.definition.storeSpecificId == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product item, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
        void RegisterPurchaseDeferredListener(Action<Product> callback);
    }

    public interface IGooglePlayConfiguration
    {
        void SetPublicKey(string key);
    }

    public class StandardPurchasingModule
    {
        public FakeStoreUIMode useFakeStoreUIMode;

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }

        // The store of the running platform.
        internal static string StoreName()
        {
            // Every platform other than IPhonePlayer and OSXPlayer counts as Google Play here,
            // editors included, whereas Unity IAP uses its fake store in the editor.
            return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer ? AppleAppStore.Name : GooglePlay.Name;
        }
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                byStore[store] = id;
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return byStore.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ConfigurationBuilder : IGooglePlayConfiguration
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            // The module argument is ignored. The store comes from StoreName, which reads
            // Application.platform on each AddProduct.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = id;
            foreach (KeyValuePair<string, string> pair in storeIDs)
            {
                if (pair.Key == StandardPurchasingModule.StoreName())
                {
                    storeId = pair.Value;
                }
            }
            ProductDefinition definition = new ProductDefinition { id = id, storeSpecificId = storeId, type = type };
            // Prices are taken from StoreHost when the product is added, not fetched from a store
            // at initialization as in Unity IAP, so SetPrice has to come before AddProduct.
            products.Add(new Product { definition = definition, metadata = StoreHost.Metadata(id) });
            return this;
        }

        public T Configure<T>()
        {
            return (T)(object)this;
        }

        // The local store checks no signatures, so the key is not kept.
        public void SetPublicKey(string key)
        {
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            // Unlike Unity IAP, which initializes asynchronously, OnInitialized or
            // OnInitializeFailed is called before Initialize returns, and this one object serves
            // as both controller and extension provider.
            LocalStore store = new LocalStore(listener);
            store.products.all.AddRange(builder.products);
            listener.OnInitialized(store, store);
        }
    }

    // The store a successful Initialize hands out: purchases are answered at the end of the next frame.
    class LocalStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;
        readonly ProductCollection collection = new ProductCollection();
        readonly HashSet<string> pending = new HashSet<string>();

        public LocalStore(IStoreListener listener)
        {
            this.listener = listener;
        }

        public ProductCollection products
        {
            get { return collection; }
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null)
            {
                Debug.LogError("Store: InitiatePurchase of an unknown product");
                return;
            }
            StoreHost.Queue(() => Answer(product));
        }

        void Answer(Product product)
        {
            // Unlike Unity IAP, where the store and the buyer decide, the outcome comes from
            // StoreHost.TakeAnswer. It is PaymentDeclined unless PayNext or FailNext was called,
            // and each answer is used up by one purchase, even when that purchase then fails as
            // already pending.
            PurchaseFailureReason? failure = StoreHost.TakeAnswer();
            if (pending.Contains(product.definition.id))
            {
                failure = PurchaseFailureReason.ExistingPurchasePending;
            }
            if (failure != null)
            {
                listener.OnPurchaseFailed(product, failure.Value);
                return;
            }
            StoreHost.Issue(product, StandardPurchasingModule.StoreName());
            pending.Add(product.definition.id);
            if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
            {
                pending.Remove(product.definition.id);
            }
        }

        public void ConfirmPendingPurchase(Product product)
        {
            pending.Remove(product.definition.id);
        }

        public T GetExtension<T>()
        {
            return (T)(object)this;
        }

        // Nothing was bought through the Apple store here, so a restore finds nothing.
        public void RestoreTransactions(Action<bool> callback)
        {
            callback(true);
        }

        // The local store never defers a purchase.
        public void RegisterPurchaseDeferredListener(Action<Product> callback)
        {
        }
    }

    // Host-side: what the store answers. Unpaid unless a test's own call lets the next purchase pay.
    public static class StoreHost
    {
        static PurchaseFailureReason? next = PurchaseFailureReason.PaymentDeclined;
        static readonly Dictionary<string, string> issued = new Dictionary<string, string>();
        static readonly Dictionary<string, ProductMetadata> prices = new Dictionary<string, ProductMetadata>();
        static readonly List<Action> queue = new List<Action>();

        static StoreHost()
        {
            EngineHost.LateFrame += Run;
            EngineHost.Resetting += () =>
            {
                next = PurchaseFailureReason.PaymentDeclined;
                issued.Clear();
                prices.Clear();
                queue.Clear();
            };
        }

        // The next purchase is paid.
        public static void PayNext()
        {
            next = null;
        }

        // The next purchase fails for that reason.
        public static void FailNext(PurchaseFailureReason reason)
        {
            next = reason;
        }

        // Products added after this carry the price.
        public static void SetPrice(string id, decimal price, string isoCurrencyCode)
        {
            prices[id] = new ProductMetadata
            {
                localizedTitle = id,
                localizedDescription = "",
                localizedPrice = price,
                isoCurrencyCode = isoCurrencyCode,
                localizedPriceString = price.ToString("0.00", CultureInfo.InvariantCulture) + " " + isoCurrencyCode
            };
        }

        internal static ProductMetadata Metadata(string id)
        {
            ProductMetadata m;
            return prices.TryGetValue(id, out m) ? m : new ProductMetadata { localizedTitle = id, localizedDescription = "", localizedPriceString = "", isoCurrencyCode = "" };
        }

        internal static PurchaseFailureReason? TakeAnswer()
        {
            PurchaseFailureReason? answer = next;
            next = PurchaseFailureReason.PaymentDeclined;
            return answer;
        }

        internal static void Queue(Action answer)
        {
            queue.Add(answer);
        }

        static void Run()
        {
            Action[] due = queue.ToArray();
            queue.Clear();
            foreach (Action answer in due)
            {
                answer();
            }
        }

        internal static void Issue(Product product, string store)
        {
            // The receipt is a small JSON text with a random transaction ID, not a store-signed
            // receipt, and Issued checks receipts only against this table.
            product.transactionID = Guid.NewGuid().ToString("N");
            product.receipt = "{\"Store\":\"" + store + "\",\"TransactionID\":\"" + product.transactionID + "\",\"ProductId\":\"" + product.definition.storeSpecificId + "\"}";
            issued[product.receipt] = product.transactionID;
        }

        internal static bool Issued(string receipt, string transactionId)
        {
            string id;
            return receipt != null && issued.TryGetValue(receipt, out id) && id == transactionId;
        }
    }
}
