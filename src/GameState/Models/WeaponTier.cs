/*
 * Three weapon tiers, with Tier1 as the enum's default value.
 */
namespace GameState.Models {
	public enum WeaponTier {
		Tier1,
		Tier2,
		Tier3
	}
}
