using GameState.Models;

namespace GameState.Loot.Drops
{
    /// <summary>
    /// The loot of a full Daily Death streak: DailyLootDropSize weapons, DailyGuaranteedGold of them
    /// from the top tier.
    /// </summary>
    public class DailyDeathLootDrop : LootDropBase
    {
        public DailyDeathLootDrop(GameModel gameModel) : base(gameModel)
        {
        }

        protected override WeaponModel[] PickWeapons()
        {
            var loot = _gameModel.Loot;
            return RollWeapons(_gameModel, loot.Config.DailyLootDropSize, 0, loot.Config.DailyGuaranteedGold,
                loot.Config.PercentChanceTier2Drop, loot.Config.PercentChanceTier3Drop);
        }
    }
}
