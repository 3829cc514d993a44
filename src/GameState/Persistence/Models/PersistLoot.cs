using System;

namespace GameState.Persistence.Models
{
    /// <summary>
    /// The bloodlust meter, the drops not yet revealed (weapon IDs, one string a drop, joined by '|')
    /// and the Murder Marathon records.
    /// </summary>
    [Serializable]
    public class PersistLoot : PersistableObjectBase
    {
        public int Currency;
        public int LootDropCount;
        public string[] PendingLootDrops;
        public string LastExtraCurrencyLevelID;
        public int GrindTimesPlayed;
        public int GrindHighScore;
        public int GrindTotalKills;
    }
}
