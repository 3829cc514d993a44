using System;
using System.Linq;
using GameState.Interfaces;
using GameState.Models.Products;
using UnityEngine;
using UnityEngine.Networking;

namespace Purchasing.Steam
{
    /// <summary>
    /// Holds the purchase server settings. Awake normalises them so that base URL plus endpoint
    /// joins with exactly one slash.
    /// </summary>
    public class SteamIAPPurchaserBehaviour : MonoBehaviour
    {
        public bool UseTestServer;
    
        public string TestServerBaseURL;
        public string LiveServerBaseURL;

        public string APIKey;
    
        [Space(10)] public string GetItemsEndpoint;
        public string PlaceOrderEndpoint;
        public string ApproveOrderEndpoint;
        public string CancelOrderEndpoint;
        public string ProvisionItemsEndpoint;

        private void CleanBaseURLString(ref string baseURL)
        {
            // Don't allow an endpoint ending in "/"
            if (baseURL.EndsWith("/"))
            {
                // TrimEnd strips every trailing slash, e.g. "host//" becomes "host".
                baseURL = baseURL.TrimEnd('/');
            }
        }

        private void CleanURI(ref string uri)
        {
            // All URIs should start with "/"
            if (!uri.StartsWith("/"))
            {
                // E.g. "items" becomes "/items", so base plus endpoint gives "host/items". An
                // empty endpoint becomes "/".
                uri = "/" + uri;
            }
        }

        /// <summary>
        /// The fields are rewritten in place during Awake. Anything reading them later sees only
        /// the normalised values.
        /// </summary>
        void Awake()
        {
            CleanBaseURLString(ref TestServerBaseURL);
            CleanBaseURLString(ref LiveServerBaseURL);
        
            CleanURI(ref GetItemsEndpoint);
            CleanURI(ref PlaceOrderEndpoint);
            CleanURI(ref ApproveOrderEndpoint);
            CleanURI(ref CancelOrderEndpoint);
            CleanURI(ref ProvisionItemsEndpoint);
        }
    }
    
    #region JSON Objects
    
    /// <summary>
    /// Fields shared by every response. Subclasses add their payload beside result and message.
    /// </summary>
    public class APIResponse
    {
        public string result;
        public string message;
    }
    
    /// An instance of a CurrencyItemResponse object represents an individual item for purchase.
    [Serializable]
    public class CurrencyItemResponse : APIResponse
    {
        /// The unique string associated with the item by the developer.
        public string sku;
        /// The localized display name of the item.
        public string name;
        /// The localized price for purchase.
        public string priceString;
        /// The three-letter ISO 4217 code for the currency shown in priceString.
        public string currencyCodeISO4217;
        /// The localized symbol of the currency.
        public string currencySymbol;
    }

    /// Represents a successful response from the GetItemCatalog call.
    public class GetProductCatalogResponse : APIResponse
    {
        /// <summary>
        /// Catalog-wide currency. Each item also carries its own code and symbol.
        /// </summary>
        public string currencyCode;
        public string currencySymbol;
        /// A CurrencyItemResponse array, representing each item for purchase.
        public CurrencyItemResponse[] items;
    }
    
    /// An instance of a PlaceOrderResponse represents a successfully placed order.
    [Serializable]
    public class PlaceOrderResponse : APIResponse
    {
        /// The Steam Transaction ID for this purchase. This ID needs to be retained in subsequent calls.
        public long orderID;
    }
    #endregion JSON Objects
}
