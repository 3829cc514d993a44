/*
 * Adapts Unity IAP to the game's IPurchaser interface. Initialize registers the catalog and starts
 * the asynchronous store setup. The store then calls OnInitialized or OnInitializeFailed, which
 * store the controller and raise the matching event. Purchases go through BuyProductSKU, and the
 * store reports results back through ProcessPurchase or OnPurchaseFailed, which turn them into the
 * IAP_ events. Every event carries the store-specific ID as the SKU.
 */
using System;
using System.Linq;
using GameState.Interfaces;
using GameState.Models.Products;
using UnityEngine;
using UnityEngine.Purchasing;
using ProductType = GameState.Models.Products.ProductType;
using ProductMetadata = GameState.Models.Products.ProductMetadata;

namespace Purchasing
{
    /// <summary>
    /// Callers subscribe to the four events and should call Initialize once; the other methods
    /// depend on the controller that OnInitialized supplies.
    /// </summary>
    public class UnityIAPPurchaser : IStoreListener, IPurchaser
    {
        public event EventHandler<InitializationSuccessEventArgs> IAP_InitializationSuccess;
        public event EventHandler<InitializationFailedEventArgs> IAP_InitializationFailed;
        public event EventHandler<PurchaseFailedEventArgs> IAP_PurchaseFailed;
        public event EventHandler<PurchaseSuccessEventArgs> IAP_PurchaseSuccess;
        
        private IStoreController _storeController;
        private IExtensionProvider _storeExtensionProvider;
        
        #region IPurchaser
        
        /// <summary>
        /// Both fields are set only in OnInitialized, so this stays false after a failed or
        /// unfinished initialization.
        /// </summary>
        public bool IsInitialized => _storeController != null && _storeExtensionProvider != null;
        
        /// <summary>
        /// Only Consumable keeps its type; every other ProductType value is registered as
        /// NonConsumable. The result arrives later through the IStoreListener callbacks, not from
        /// this call.
        /// </summary>
        public void Initialize(System.Collections.Generic.Dictionary<string, ProductType> fullCatalog, System.Collections.Generic.Dictionary<string, string[]> dlcBundleSKUs)
        {
            if (IsInitialized)
                return;

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            
            foreach (var pair in fullCatalog)
            {
                builder.AddProduct(pair.Key, pair.Value == ProductType.Consumable ? UnityEngine.Purchasing.ProductType.Consumable : UnityEngine.Purchasing.ProductType.NonConsumable);
            }
            
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Looks up the product by its general product ID, while the events report the
        /// store-specific ID.
        /// </summary>
        public void BuyProductSKU(string SKU)
        {
            if (IsInitialized) 
            {
                Product product = _storeController.products.WithID(SKU);
                if (product != null && product.availableToPurchase) 
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    _storeController.InitiatePurchase (product);
                } 
                else 
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    // This failure is raised synchronously. If the product was not found, it
                    // carries a null SKU.
                    OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                }
            }
            else 
            {
                // Before initialization the request is dropped with only a log message; no event
                // is raised.
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }

        /// <summary>
        /// A null callback throws, even before the initialization check.
        /// </summary>
        public void RestorePurchases(Action<bool> callback)
        {
            if (callback == null) 
            {
                throw new System.Exception("Restore purchases callback is null");
            }

            if (!IsInitialized)
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                // The callback is not invoked in this case, so callers waiting on it get no
                // answer.
                return;
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) 
            {
                // ... begin restoring purchases
                Debug.Log("RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var apple = _storeExtensionProvider.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) => 
                {
                    // The result for iOS is not related to whether we have anything to restore,
                    // note documentation for this method states: "Result of restore operation. False if failure prevented,
                    // even when there are no product to restore."
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                    // Products restored on Apple platforms arrive separately through
                    // ProcessPurchase and raise IAP_PurchaseSuccess. The callback result reports
                    // only whether the restore operation ran.
                    callback(result);
                });
            }
            else 
            {
                // ... otherwise ignore restore purchases
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform); 
                // On other platforms the callback runs synchronously with false.
                callback(false);
            }
        }

        public void TryRecordConsumableItems(string[] itemIDs)
        {
        }

        public PurchaseStatus GetDLCPurchaseStatus(string storeSKU)
        {
            // Always Unknown for this store, for any SKU.
            return PurchaseStatus.Unknown;
        }

        /// <summary>
        /// Requires initialization, because _storeController is null before it. Looks up by
        /// store-specific ID and returns null when no product matches.
        /// </summary>
        public ProductMetadata GetProductMetadata(string sku)
        {
            var product = _storeController.products.WithStoreSpecificID(sku);
            return product == null ? null : new ProductMetadata(product.definition.storeSpecificId, product.metadata.localizedPrice, product.metadata.localizedPriceString, product.metadata.isoCurrencyCode, product.metadata.localizedTitle, product.metadata.localizedDescription);
        }
        #endregion IPurchaser

        #region IStoreListener
        
        /// <summary>
        /// The store calls this once its setup succeeds; it supplies the controller that all later
        /// lookups use.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("OnInitialized: PASS");

            // Overall Purchasing system, configured with products for this application.
            _storeController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            _storeExtensionProvider = extensions;

            // Get a list of any already purchased IDS.
            var ownedSKUs = _storeController.products.all
                .Where(p => p.hasReceipt).Select(p => p.definition.storeSpecificId).ToArray();


            // Indicate if we have available items to restore:
            IAP_InitializationSuccess?.Invoke(this, new InitializationSuccessEventArgs() { OwnedSKUs = ownedSKUs });
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
            IAP_InitializationFailed?.Invoke(this, new InitializationFailedEventArgs() { Reason = error });
        }
        
        /// <summary>
        /// Accepts a null product, as passed from BuyProductSKU, and reports a null SKU then.
        /// </summary>
        public void OnPurchaseFailed(Product iapProduct, PurchaseFailureReason failureReason)
        {
            string sku = iapProduct != null ? iapProduct.definition.storeSpecificId : null;
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", sku, failureReason));
            IAP_PurchaseFailed?.Invoke(this, new PurchaseFailedEventArgs() { SKU = sku, Reason = failureReason });
        }

        /// <summary>
        /// Returning Complete tells the store the purchase is finished, so it will not be delivered
        /// again. Subscribers must record it during the event.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.storeSpecificId));

            IAP_PurchaseSuccess?.Invoke(this, new PurchaseSuccessEventArgs { SKU = args.purchasedProduct.definition.storeSpecificId });

            // Indicate we have handled this purchase, we will not be informed of it again.
            return PurchaseProcessingResult.Complete;
        }
        #endregion IStoreListener
    }

    /// <summary>
    /// IsRestoring is not set by this purchaser, so it stays false in the events it raises.
    /// </summary>
    public class PurchaseSuccessEventArgs : EventArgs
    {
        public string SKU;
        public bool IsRestoring;
    }
}
