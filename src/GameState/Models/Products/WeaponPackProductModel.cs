using Config.Store;
using GameState.Loot.Drops;
using UnityEngine;

namespace GameState.Models.Products
{
    /// <summary>
    /// A crate of weapons: each purchase hands out PackSize weapons, the guaranteed higher tiers
    /// first, the rest rolled by the pack's tier chances.
    /// </summary>
    public class WeaponPackProductModel : ConsumableProductModel
    {
        private WeaponPackProductConfig _packConfig;

        public int PackSize { get { return _packConfig.PackSize; } }
        public Sprite CrateSprite { get { return _packConfig.CrateSprite; } }

        protected override object DoProductProvisioning(bool isRestoring = false)
        {
            var weapons = LootDropBase.RollWeapons(Store.Game, _packConfig.PackSize, _packConfig.NumGuaranteedTier2,
                _packConfig.NumGuaranteedTier3, _packConfig.PercentChanceTier2, _packConfig.PercentChanceTier3);
            LootDropBase.GiveWeapons(weapons);
            Store.SoldWeapons(weapons);
            return weapons;
        }

        protected override void Configure(Config.ConfigBase config, ModelBase parent, int? setIndex)
        {
            base.Configure(config, parent, setIndex);
            _packConfig = (WeaponPackProductConfig)config;
        }
    }
}
