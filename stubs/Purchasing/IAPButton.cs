// Stand-in for Unity IAP's codeless IAPButton with the game's additions (Initialized, GetPrice and the
// store manager's InitializationStoreSucces/InitializationStore), and Product (the store is not here).
// Every purchase answers unpaid and raises the purchase-failed listeners; only a test's own call to
// IAPButtonStoreManager.Instance.PayNextPurchase() makes the next purchase paid.
using System;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.Purchasing
{
    public class IAPButton : MonoBehaviour
    {
        public string productId;

        // The purchase listeners, as the scene wires a UnityEvent: target component and public method
        // name; the method takes nothing, the Product, or the Product and the failure reason. Arrays of
        // components, so Instantiate points the targets of a cloned dialog at the clone.
        public Component[] onPurchaseCompleteTargets = new Component[0];
        public string[] onPurchaseCompleteMethods = new string[0];
        public Component[] onPurchaseFailedTargets = new Component[0];
        public string[] onPurchaseFailedMethods = new string[0];

        private Product _product;

        public void AddPurchaseComplete(Component target, string method)
        {
            Add(ref onPurchaseCompleteTargets, ref onPurchaseCompleteMethods, target, method);
        }

        public void AddPurchaseFailed(Component target, string method)
        {
            Add(ref onPurchaseFailedTargets, ref onPurchaseFailedMethods, target, method);
        }

        /// <summary>Resolves productId with the store (what the stock button does in Start).</summary>
        public void Initialized()
        {
            _product = IAPButtonStoreManager.Instance.CreateProduct(productId);
        }

        /// <summary>Gives the store's localized price once the store is initialized, if it lists the product.</summary>
        public void GetPrice(Action<string> price)
        {
            var store = IAPButtonStoreManager.Instance;
            Action deliver = () =>
            {
                var text = Product.metadata.localizedPriceString;
                if (text != null) price(text);
            };
            if (store.InitializationStoreSucces) deliver();
            else store.InitializationStore += deliver;
        }

        /// <summary>What a tap on the button does: buy the product.</summary>
        public void Buy()
        {
            var product = Product;
            if (IAPButtonStoreManager.Instance.TakePayment())
            {
                Console.WriteLine("[billing] purchase of " + productId + ": paid");
                Raise(onPurchaseCompleteTargets, onPurchaseCompleteMethods, product, null);
            }
            else
            {
                Console.WriteLine("[billing] purchase of " + productId + ": unpaid");
                Raise(onPurchaseFailedTargets, onPurchaseFailedMethods, product, "unpaid");
            }
        }

        private Product Product
        {
            get
            {
                if (_product == null || _product.definition.id != productId) Initialized();
                return _product;
            }
        }

        private static void Add(ref Component[] targets, ref string[] methods, Component target, string method)
        {
            Array.Resize(ref targets, targets.Length + 1);
            Array.Resize(ref methods, methods.Length + 1);
            targets[targets.Length - 1] = target;
            methods[methods.Length - 1] = method;
        }

        private static void Raise(Component[] targets, string[] methods, Product product, string reason)
        {
            for (var i = 0; i < targets.Length; i++)
            {
                if (targets[i] == null) continue;
                var method = targets[i].GetType().GetMethod(methods[i], BindingFlags.Public | BindingFlags.Instance);
                var args = new object[] { product, reason };
                method.Invoke(targets[i], args[..method.GetParameters().Length]);
            }
        }

        public class IAPButtonStoreManager
        {
            private static IAPButtonStoreManager _instance;
            private bool _payNext;

            static IAPButtonStoreManager()
            {
                Engine.Resetting += () =>
                {
                    if (_instance != null) Engine.Frame -= _instance.Initialize;
                    _instance = null;
                };
            }

            /// <summary>Created on first use; the store initializes on the next frame.</summary>
            public static IAPButtonStoreManager Instance
            {
                get
                {
                    if (_instance == null)
                    {
                        _instance = new IAPButtonStoreManager();
                        Engine.Frame += _instance.Initialize;
                    }
                    return _instance;
                }
            }

            public bool InitializationStoreSucces { get; private set; }
            public event Action InitializationStore;

            /// <summary>The store's catalog: price in US dollars by product id (the host may fill it).</summary>
            public readonly System.Collections.Generic.Dictionary<string, decimal> Prices =
                new System.Collections.Generic.Dictionary<string, decimal>();

            /// <summary>Test only: the next purchase is paid.</summary>
            public void PayNextPurchase()
            {
                _payNext = true;
            }

            internal bool TakePayment()
            {
                var paid = _payNext && InitializationStoreSucces;
                _payNext = false;
                return paid;
            }

            internal Product CreateProduct(string id)
            {
                var listed = Prices.TryGetValue(id ?? "", out var price);
                return new Product(id, new ProductMetadata(
                    listed ? price.ToString("C2", CultureInfo.GetCultureInfo("en-US")) : null));
            }

            private void Initialize()
            {
                Engine.Frame -= Initialize;
                InitializationStoreSucces = true;
                InitializationStore?.Invoke();
            }
        }
    }

    public class Product
    {
        internal Product(string id, ProductMetadata metadata)
        {
            definition = new ProductDefinition(id);
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString)
        {
            localizedPriceString = priceString;
        }

        public string localizedPriceString { get; }
    }
}
