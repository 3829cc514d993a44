/*
 * Implements IPurchaser with no store behind it. Initialize keeps the catalog and raises the
 * success event at once with no owned SKUs. Metadata is made up for any SKU in that catalog.
 * Restoring reports success, recording consumables does nothing, and DLC status is always Unknown.
 * The catalog is the only state the other methods read.
 */
using System;
using System.Collections.Generic;
using GameState.Interfaces;
using GameState.Models.Products;
using Purchasing;
using UnityEngine;
using UnityEngine.Purchasing;
using ProductType = GameState.Models.Products.ProductType;
using ProductMetadata = GameState.Models.Products.ProductMetadata;

namespace GameState.Mocks
{
    /// <summary>
    /// A purchaser for development, without a store: it initializes at once, owns nothing, and
    /// declines every purchase as unpaid, as the store does. Only the development switch
    /// UseMockPurchaser and a reset's throwaway model use it.
    /// </summary>
    public class MockPurchaser : IPurchaser
    {
        /// <summary>
        /// Empty until Initialize runs, so GetProductMetadata returns null for every SKU before
        /// then.
        /// </summary>
        private Dictionary<string, ProductType> _catalog = new Dictionary<string, ProductType>();

        public event EventHandler<InitializationSuccessEventArgs> IAP_InitializationSuccess;
        public event EventHandler<InitializationFailedEventArgs> IAP_InitializationFailed;
        public event EventHandler<PurchaseFailedEventArgs> IAP_PurchaseFailed;
        public event EventHandler<PurchaseSuccessEventArgs> IAP_PurchaseSuccess;

        public MockPurchaserBehaviour MockBehaviour { get; set; }

        public bool IsInitialized { get; private set; }

        public void Initialize(Dictionary<string, ProductType> fullCatalog, Dictionary<string, string[]> dlcBundleSKUs)
        {
            _catalog = fullCatalog;
            // Set before the event is raised, so a handler already sees IsInitialized as true;
            // handlers added after Initialize never hear of the success.
            IsInitialized = true;
            if (IAP_InitializationSuccess != null)
            {
                IAP_InitializationSuccess(this, new InitializationSuccessEventArgs { OwnedSKUs = new string[0] });
            }
        }

        public ProductMetadata GetProductMetadata(string sku)
        {
            // Every catalog SKU gets the same fixed price and currency, and the SKU itself fills
            // the last two fields.
            return _catalog.ContainsKey(sku) ? new ProductMetadata(sku, 0.99m, "$0.99", "USD", sku, sku) : null;
        }

        public void BuyProductSKU(string SKU)
        {
            Debug.Log("MockPurchaser: purchase of " + SKU + " declined: not paid");
            if (IAP_PurchaseFailed != null)
            {
                // No code here raises IAP_PurchaseSuccess, so this event is the only outcome of
                // any purchase.
                IAP_PurchaseFailed(this, new PurchaseFailedEventArgs { SKU = SKU, Reason = PurchaseFailureReason.PaymentDeclined });
            }
        }

        public void RestorePurchases(Action<bool> callback)
        {
            // The callback runs at once, on the caller's thread, before RestorePurchases returns.
            callback(true);
        }

        public void TryRecordConsumableItems(string[] itemIDs)
        {
        }

        public PurchaseStatus GetDLCPurchaseStatus(string storeSKU)
        {
            return PurchaseStatus.Unknown;
        }
    }
}
