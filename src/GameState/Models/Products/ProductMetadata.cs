/*
 * Holds a product's store listing (SKU, numeric and display price, currency, title and
 * description), with every value set once by the constructor.
 */
namespace GameState.Models.Products
{
    public class ProductMetadata
    {
        public string StoreSKU { get; private set; }
        public decimal LocalizedPrice { get; private set; }
        public string LocalizedPriceString { get; private set; }
        public string CurrencyCode { get; private set; }
        /// <summary>
        /// Title and description have protected setters, so a derived class may change them after
        /// construction while the other four values stay fixed.
        /// </summary>
        public string LocalizedTitle { get; protected set; }
        public string LocalizedDescription { get; protected set; }

        public ProductMetadata(
            string storeSKU,
            decimal localizedPrice,
            string localizedPriceString,
            string currencyCode,
            string localizedTitle,
            string localizedDescription)
        {
            StoreSKU = storeSKU;
            LocalizedPrice = localizedPrice;
            LocalizedPriceString = localizedPriceString;
            CurrencyCode = currencyCode;
            LocalizedTitle = localizedTitle;
            LocalizedDescription = localizedDescription;
        }
    }
}
