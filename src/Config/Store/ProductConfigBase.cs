/*
 * Adds a store SKU and a Steam app ID to the config base shared by the product configs.
 */
namespace Config.Store
{
	public class ProductConfigBase : ConfigBase
	{
		public string StoreSKU;
		public int SteamAppID;
	}
}
