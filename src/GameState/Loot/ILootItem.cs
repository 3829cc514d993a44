/*
 * Identifies a loot item by string ID and its LootType category.
 */
namespace GameState.Loot {
	public interface ILootItem {
		string ID { get; }
		LootType LootType { get; }
	}
}
