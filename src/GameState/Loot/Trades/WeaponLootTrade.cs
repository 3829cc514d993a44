/*
 * Turns three weapons the player hands in into one prize weapon. ExecuteTrade checks the input,
 * then GetNewWeapon either returns the prize of a matching WeaponTradeRecipe or builds a candidate
 * pool with the Remove* helpers. On that random path it scores the trade-in tiers, rolls a target
 * tier through the nested TierChance and picks a random candidate from the closest tier that has
 * any. Quantities change only after a prize is chosen: the prize is unlocked if needed and gains
 * one, and each trade-in entry loses one.
 */
using System;
using System.Linq;
using Config;
using GameState.Models;
using System.Collections.Generic;
using UnityEngine;

namespace GameState.Loot.Trades
{
    public class WeaponLootTrade : LootTradeBase
    {
        public WeaponLootTrade(GameModel gameModel)
            :
                base(gameModel)
        {
        }

        public override LootType Type
        {
            get {return LootType.Weapon;}
        }

        /// <summary>
        /// Picks Tier3 when roll is below the configured TradePercentChanceOfTier3 and Tier2
        /// otherwise; a roll equal to the threshold gives Tier2.
        /// </summary>
        public WeaponTier GetHigherTier(float roll)
        {
            return roll < _gameModel.Loot.TradePercentChanceOfTier3
                       ? WeaponTier.Tier3
                       : WeaponTier.Tier2;
        }

        /// <summary>
        /// Checks run in this order: null enumeration, null element, a count other than three, then
        /// any non-weapon item. An empty enumeration fails the count check.
        /// </summary>
        protected override ILootItem ExecuteTrade(IEnumerable<ILootItem> lootItems)
        {
            if (lootItems == null)
            {
                throw new ArgumentNullException("Loot Items enumeration is null");
            }
            if (lootItems.Any(li => li == null))
            {
                throw new ArgumentNullException("Loot Items enumeration contains a null element");
            }
            if (lootItems.Count() != 3)
            {
                throw new ArgumentException("Trades require 3 Loot Items");
            }
            if (lootItems.Any(li => li.LootType != LootType.Weapon))
            {
                throw new ArgumentException("Weapon trade requires all loot items to be LootType.Weapon");
            }

            // Assumes every LootType.Weapon item is a WeaponModel. The list is materialized so the
            // quantity check and the later decrements work on the same three entries.
            var tradeInWeapons = lootItems.Cast<WeaponModel>().ToList();
            // A weapon may appear more than once, so each entry is checked against how often it
            // occurs. The same weapon listed twice with Quantity 1 throws; with Quantity 2 it
            // passes and later loses 2.
            if (tradeInWeapons.Any(w => w.Quantity < tradeInWeapons.Count(t => t == w)))
            {
                throw new ArgumentException("Trying to trade more of a weapon than its quantity");
            }

            // Reseed random generator to ensure different results
            UnityEngine.Random.InitState(Environment.TickCount);

            // The prize is chosen while trade-in quantities are still intact, and the fresh seed
            // drives both the tier roll and the pick inside.
            var prizeWeapon = GetNewWeapon(tradeInWeapons);
            if (prizeWeapon.Locked)
            {
                prizeWeapon.Unlock();
            }

            prizeWeapon.IncrementQuantity();
            // Runs once per list entry, so a weapon traded in twice is decremented twice. If the
            // prize is also one of the trade-ins, the net change is one gained minus one per
            // occurrence.
            tradeInWeapons.ForEach(w => w.DecrementQuantity());
            
            _gameModel.ReportUniqueAchievement(Config.AchievementType.FirstTrade, false);

            return prizeWeapon;
        }

        /// <summary>
        /// A matching recipe always wins over the random path. If the filters leave no candidates,
        /// the pool becomes all weapons with no filters, so trade-ins, the current weapon and
        /// locked prizes can then be drawn.
        /// </summary>
        protected WeaponModel GetNewWeapon(IEnumerable<WeaponModel> tradeInWeapons)
        {
            var recipe = FindAnyMatchingRecipe(tradeInWeapons);
            if (recipe != null)
            {
                return recipe.Prize;
            }

            var availableWeapons = GetAvailableTradeWeaponList(tradeInWeapons);
            if (availableWeapons.Count == 0)
            {
                availableWeapons = _gameModel.AllWeapons.ToList();
            }

            var tradeInValue = CalculateTradeInValue(tradeInWeapons);
            var tierChance = new TierChance(tradeInValue);
            var tier = tierChance.RollForTier();
            return PickRandomWeaponFromBestMatchedTier(availableWeapons, tier);
        }

        /// <summary>
        /// The match ignores order: both sides are sorted by ID and compared element by element, so
        /// duplicates must match in number. The first matching recipe in WeaponTradeRecipes order
        /// is returned, or null if none matches.
        /// </summary>
        protected WeaponTradeRecipe FindAnyMatchingRecipe(IEnumerable<WeaponModel> ingredientWeapons)
        {
            return _gameModel.Loot.WeaponTradeRecipes.FirstOrDefault(
                r => r.IngredientWeapons.OrderBy(w => w.ID).SequenceEqual(ingredientWeapons.OrderBy(w => w.ID))
            );
        }

        /// <summary>
        /// Filters a new list copied from AllWeapons. Owned weapons are filtered out only while the
        /// player owns at most 100 distinct weapons; above that count, owned weapons can be won
        /// again.
        /// </summary>
        protected List<WeaponModel> GetAvailableTradeWeaponList(IEnumerable<WeaponModel> tradeInWeapons)
        {
            var availableWeapons = new List<WeaponModel>();
            availableWeapons.AddRange(_gameModel.AllWeapons);

            RemoveTradeInWeaponFromList(availableWeapons, tradeInWeapons);
            RemoveUnarmedWeaponFromList(availableWeapons);
            RemoveCurrentWeaponFromList(availableWeapons);
            RemoveRecipePrizeWeaponsFromList(availableWeapons);
            RemoveEpisodeDefaultWeaponsFromList(availableWeapons);
            RemoveCharacterDefaultWeaponsFromList(availableWeapons);

            if(_gameModel.GetCountUniqueOwnedWeapons()<=100)
            {
                RemoveOwnedWeaponsFromList(availableWeapons);
            }

            return availableWeapons;
        }

        protected void RemoveTradeInWeaponFromList(List<WeaponModel> availableWeapons, IEnumerable<WeaponModel> tradeInWeapons)
        {
            availableWeapons.RemoveAll(w => tradeInWeapons.Contains(w));
        }

        /// <summary>
        /// Remove drops only the first occurrence and does nothing when the weapon is absent; the
        /// same holds for the current weapon below.
        /// </summary>
        protected void RemoveUnarmedWeaponFromList(List<WeaponModel> availableWeapons)
        {
            availableWeapons.Remove(_gameModel.UnarmedWeapon);
        }

        protected void RemoveCurrentWeaponFromList(List<WeaponModel> availableWeapons)
        {
            availableWeapons.Remove(_gameModel.CurrentWeapon);
        }

        /// <summary>
        /// Only prizes of recipes whose prize is still locked are excluded, so a recipe prize can
        /// become a random reward once it is unlocked.
        /// </summary>
        protected void RemoveRecipePrizeWeaponsFromList(List<WeaponModel> availableWeapons)
        {
            var prizeWeapons =
                _gameModel.Loot.WeaponTradeRecipes
                    .Where(r => r.Prize.Locked)
                    .Select(r => r.Prize)
                    .ToArray();

            availableWeapons.RemoveAll(w => prizeWeapons.Contains(w));
        }

        /// <summary>
        /// Excludes defaults of still locked episodes. The query is deferred, so RemoveAll re-runs
        /// it over AllEpisodes for every candidate; the character filter below works the same way.
        /// </summary>
        protected void RemoveEpisodeDefaultWeaponsFromList(List<WeaponModel> availableWeapons)
        {
            var episodeDefaultWeapons =
                _gameModel.AllEpisodes
                    .Where(e => e.Locked)
                    .Select(e => e.DefaultWeapon);

            availableWeapons.RemoveAll(w => episodeDefaultWeapons.Contains(w));
        }

        protected void RemoveCharacterDefaultWeaponsFromList(List<WeaponModel> availableWeapons)
        {
            var characterDefaultWeapons =
                _gameModel.AllCharacters
                    .Where(c => c.Locked)
                    .Select(c => c.DefaultWeapon);

            availableWeapons.RemoveAll(w => characterDefaultWeapons.Contains(w));
        }

        /// <summary>
        /// Owned means unlocked with at least one in stock; an unlocked weapon at quantity 0 stays
        /// in the pool.
        /// </summary>
        protected void RemoveOwnedWeaponsFromList(List<WeaponModel> availableWeapons)
        {
            var ownedWeapons =
                _gameModel.AllWeapons
                .Where(w =>(w.Locked==false && w.Quantity>0))
                .ToArray();
            
            availableWeapons.RemoveAll(w => ownedWeapons.Contains(w));
        }

        /// <summary>
        /// Tier1 scores 1, Tier2 scores 3, Tier3 scores 5 and any other tier scores 1. With three
        /// weapons the total is an odd number from 3 to 15; for example, Tier1 + Tier2 + Tier3 = 1
        /// + 3 + 5 = 9.
        /// </summary>
        protected int CalculateTradeInValue(IEnumerable<WeaponModel> tradeInWeapons)
        {
            return tradeInWeapons.Select(w => w.Tier).Sum(t => { switch(t)
            {
                case WeaponTier.Tier1: return 1;
                case WeaponTier.Tier2: return 3;
                case WeaponTier.Tier3: return 5;

                default: return 1;
            } });
        }

        /// <summary>
        /// Falls back to neighbouring tiers when the rolled tier is empty: Tier1 tries 1, 2, 3;
        /// Tier2 and any unlisted tier try 2, 3, 1; Tier3 tries 3, 2, 1. Returns null only if no
        /// candidate has any of these three tiers.
        /// </summary>
        private WeaponModel PickRandomWeaponFromBestMatchedTier(List<WeaponModel> availableWeapons, WeaponTier tier)
        {
            WeaponTier[] tierPriorityList = null;
            switch(tier)
            {
                case WeaponTier.Tier1:
                    tierPriorityList = new []{WeaponTier.Tier1, WeaponTier.Tier2, WeaponTier.Tier3};
                    break;

                default:
                case WeaponTier.Tier2:
                    tierPriorityList = new []{WeaponTier.Tier2, WeaponTier.Tier3, WeaponTier.Tier1};
                    break;

                case WeaponTier.Tier3:
                    tierPriorityList = new []{WeaponTier.Tier3, WeaponTier.Tier2, WeaponTier.Tier1};
                    break;
            }

            foreach (var priorityTier in tierPriorityList)
            {
                var weapon = PickRandomWeaponInTier(availableWeapons, priorityTier);
                if (weapon != null)
                {
                    return weapon;
                }
            }

            return null;
        }

        private WeaponModel PickRandomWeaponInTier(List<WeaponModel> availableWeapons, WeaponTier tier)
        {
            var weaponsInTier = availableWeapons.Where(w => w.Tier == tier).ToArray();
            if (weaponsInTier.Length == 0)
                return null;

            // Unity's integer Range excludes the upper bound, so index is always valid.
            var index = UnityEngine.Random.Range(0, weaponsInTier.Length);
            return weaponsInTier[index];
        }

        /// <summary>
        /// Splits 15 equal slots among the three tiers based on the trade-in value. Every branch of
        /// CalculateOdds keeps the three chances summing to 15.
        /// </summary>
        private class TierChance
        {
            public TierChance(int tradeInValue)
            {
                CalculateOdds(tradeInValue);
            }

            public int ChanceTier1 { get; private set; }
            public int ChanceTier2 { get; private set; }
            public int ChanceTier3 { get; private set; }

            /// <summary>
            /// The integer Range yields 1 to 15, one value per slot. Slots 1..ChanceTier1 give
            /// Tier1, the next ChanceTier2 slots give Tier2 and the rest give Tier3. For value 3
            /// the chances are 2, 12, 1, so rolls 1-2 give Tier1, 3-14 give Tier2 and 15 gives
            /// Tier3.
            /// </summary>
            public WeaponTier RollForTier()
            {
                var roll = UnityEngine.Random.Range(1, 16);
                if (roll <= ChanceTier1)
                {
                    return WeaponTier.Tier1;
                }
                else if (roll <= ChanceTier1 + ChanceTier2)
                {
                    return WeaponTier.Tier2;
                }

                return WeaponTier.Tier3;
            }

            /// <summary>
            /// Values up to 5 shift slots from Tier1 to Tier2 while Tier3 stays at 1. Values 6 to
            /// 10 give 17 - v and v - 2, so 9 gives 8 Tier2 and 7 Tier3 slots. Values above 10 give
            /// 15 - v and v, so 15 puts all 15 slots on Tier3.
            /// </summary>
            private void CalculateOdds(int tradeInValue)
            {
                if (tradeInValue <= 5)
                {
                    ChanceTier1 = 5 - tradeInValue;
                    ChanceTier2 = 9 + tradeInValue;
                    ChanceTier3 = 1;
                    return;
                }
                if (tradeInValue <= 10)
                {
                    ChanceTier1 = 0;
                    ChanceTier2 = 15 - tradeInValue + 2;
                    ChanceTier3 = (tradeInValue) - 2;
                    return;
                }
                else
                {
                    ChanceTier1 = 0;
                    ChanceTier2 = 15 - tradeInValue;
                    ChanceTier3 = tradeInValue;
                }
            }
        }
    }
}
