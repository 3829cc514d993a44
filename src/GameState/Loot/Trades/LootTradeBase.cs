using System.Collections.Generic;

namespace GameState.Loot.Trades
{
    /// <summary>
    /// Trades loot items for a new one; a trade changes the player's items, so the game is flagged
    /// for saving.
    /// </summary>
    public abstract class LootTradeBase
    {
        protected readonly GameModel _gameModel;

        protected LootTradeBase(GameModel gameModel)
        {
            _gameModel = gameModel;
        }

        public abstract LootType Type { get; }

        protected abstract ILootItem ExecuteTrade(IEnumerable<ILootItem> lootItems);

        public ILootItem DoTrade(IEnumerable<ILootItem> lootItems)
        {
            var result = ExecuteTrade(lootItems);
            _gameModel.SetSaveFlag();
            return result;
        }
    }
}
