/*
 * Loot categories; Test is pinned to 100, keeping it well apart from Weapon's 0.
 */
namespace GameState.Loot {
	public enum LootType {
		Weapon,
		Test = 100
	};
}
