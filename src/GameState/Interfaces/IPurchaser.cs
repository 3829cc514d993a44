/*
 * Declares the in-app purchase service. Initialize takes the full SKU catalog with each product's
 * type, plus string-keyed arrays of DLC bundle SKUs. Its outcome arrives through the
 * initialization success or failure events. Callers then read product metadata, buy by SKU,
 * restore purchases with a bool callback, record consumable items and query DLC status.
 */
using System;
using System.Collections.Generic;
using GameState.Models.Products;
using Purchasing;

namespace GameState.Interfaces {
	public interface IPurchaser {
		event EventHandler< InitializationSuccessEventArgs > IAP_InitializationSuccess;
		event EventHandler< InitializationFailedEventArgs > IAP_InitializationFailed;

		event EventHandler< PurchaseFailedEventArgs > IAP_PurchaseFailed;
		event EventHandler< PurchaseSuccessEventArgs > IAP_PurchaseSuccess;

		bool IsInitialized { get; }

		void Initialize( Dictionary< string, ProductType > fullCatalog, Dictionary< string, string[] > dlcBundleSKUs );

		ProductMetadata GetProductMetadata( string sku );

		void BuyProductSKU( string SKU );

		void RestorePurchases( Action< bool > callback );

		void TryRecordConsumableItems( string[] itemIDs );

		/// <summary>
		/// Returns a PurchaseStatus, which allows Unknown beside purchased and not purchased.
		/// </summary>
		PurchaseStatus GetDLCPurchaseStatus( string storeSKU );
	}
}
