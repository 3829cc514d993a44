/*
 * Read-only view of a store product for the UI. ID, SKU, readiness and quantity pass straight
 * through. Prices come either from the product's integer price or from store metadata, with
 * fallbacks when metadata is missing.
 */
using System;
using UnityEngine.Purchasing;

namespace GameState.UIModels
{
    public class ProductUIModel
    {
        protected readonly Models.Products.ProductModelBase _product;

        public ProductUIModel(Models.Products.ProductModelBase product)
        {
            if (product == null) throw new ArgumentNullException("Product model is null");
            _product = product;
        }

        public string ID
        {
            get { return _product.ID; }
        }

        public bool ReadyToSell
        {
            get { return _product.ReadyToSell; }
        }

        public string StoreSKU
        {
            get { return _product.StoreSKU; }
        }

        /// <summary>
        /// Reads the provisioned quantity of the product.
        /// </summary>
        public int QuantityPurchased
        {
            get { return _product.QuantityProvisioned; }
        }

        public string Name_BabelID
        {
            get { return _product.Name_BabelID; }
        }

        public string Price
        {
            get
            {
                // Treats Price as hundredths. For example, 199 gives "$1.99", while 500 gives "$5"
                // with no decimals.
                var dollars = _product.Price/100.0f;
                return "$" + dollars;
            }
        }

        public decimal LocalizedPrice
        {
            get
            {
                if (_product.Metadata == null)
                {
                    // Uses -1 as the no-metadata value, whereas the string properties below return
                    // null in that case.
                    return new decimal(-1);
                }
                return _product.Metadata.LocalizedPrice;
            }
        }

        public string LocalizedPriceString
        {
            get
            {
                if (_product.Metadata == null)
                {
                    return null;
                }
                return _product.Metadata.LocalizedPriceString;
            }
        }

        public string LocalizedCurrencyCode
        {
            get
            {
                if (_product.Metadata == null)
                {
                    return null;
                }
                return _product.Metadata.CurrencyCode;
            }
        }
    }
}
