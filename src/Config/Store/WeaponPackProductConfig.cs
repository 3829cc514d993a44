/*
 * Describes a purchasable weapon crate: how many weapons it holds, how many higher-tier ones are
 * guaranteed, the odds for higher tiers and the sprite shown for the crate.
 */
using UnityEngine;

namespace Config.Store
{
    [CreateAssetMenu(fileName = "New Weapon Pack Product", menuName = "Game Config/Store/Weapon Pack Product Config", order = 3)]
    public class WeaponPackProductConfig : ProductConfigBase
    {
        public int PackSize;
        public int NumGuaranteedTier2;
        public int NumGuaranteedTier3;
        public float PercentChanceTier2;
        public float PercentChanceTier3;
        public Sprite CrateSprite;
    }
}
