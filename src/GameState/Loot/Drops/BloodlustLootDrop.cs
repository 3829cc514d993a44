using GameState.Models;

namespace GameState.Loot.Drops
{
    /// <summary>
    /// The loot of a full bloodlust meter: LootDropSize weapons; the first drop ever gives one of the
    /// first weapon drop options.
    /// </summary>
    public class BloodlustLootDrop : LootDropBase
    {
        private readonly bool _isFirstDrop;

        public BloodlustLootDrop(GameModel gameModel, bool isFirstDrop) : base(gameModel)
        {
            _isFirstDrop = isFirstDrop;
        }

        protected override WeaponModel[] PickWeapons()
        {
            var config = _gameModel.Loot.Config;
            var firstOptions = _gameModel.Loot.FirstWeaponDropOptions;
            if (_isFirstDrop && firstOptions.Length > 0)
            {
                return new[] { PickWeapon(_gameModel, firstOptions) };
            }
            return RollWeapons(_gameModel, config.LootDropSize, 0, 0, config.PercentChanceTier2Drop, config.PercentChanceTier3Drop);
        }
    }
}
