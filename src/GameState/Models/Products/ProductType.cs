/*
 * Classifies store products as consumable or non-consumable, the value type of the purchaser's
 * catalog.
 */
namespace GameState.Models.Products {
	public enum ProductType {
		Consumable,
		NonConsumable
	};
}
