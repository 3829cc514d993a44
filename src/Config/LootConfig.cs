/*
 * Stores the economy numbers for currency and weapon drops in editor groups: basic win, loss, ad
 * and drop-tier values, the grind-mode amounts and chances, and the daily drop, followed by the
 * list of weapon trade recipes. It holds data only and computes nothing itself.
 */
using Config.Store;
using System.Collections.Generic;
using UnityEngine;

namespace Config
{
    [CreateAssetMenu(fileName = "Loot Config", menuName = "Game Config/Loot Config", order = 100)]
    public class LootConfig : ConfigBase
    {
        public int StartingCurrency;
        public int LootUnlockAmount;
        public int LootDropSize;
        public bool CurrencyRollsOver;
        public int WinAmount;
        public int LoseAmount;
        public int WatchAdAmount;
        public float PercentChanceOfferAd;
        public float PercentChanceTier2Drop;
        public float PercentChanceTier3Drop;
        public float ReplayLevelModifier;
        public float TradePercentChanceOfTier3;

        [Space(10)] public float GrindAmountPerKill;
        public float GrindMultipleModifier;
        public float GrindDifficultyModifier;
        public float GrindOneEasyHitChance;
        public float GrindOneEasyHitMinRoundsBeforeActive;
        public int GrindPercentChanceAd;

        [Space(10)] public int DailyLootDropSize;
        public int DailyGuaranteedGold;

        [Space(10)] public List<WeaponTradeRecipeConfig> WeaponTradeRecipes;
    }
}
