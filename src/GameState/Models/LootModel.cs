/*
 * Holds the player's loot state under the game model: currency, the count of bloodlust drops, a
 * queue of drops given but not yet shown, Murder Marathon counters, and trade recipes and
 * first-drop options resolved from config. Currency comes in through AddCurrency; each time the
 * meter fills it builds a BloodlustLootDrop, which gives the weapons at once, and queues them
 * until GetNextPendingLootDropItems takes them. Configure must run before anything else, because
 * the config, the game and the weapons all come from it. A save stores each pending drop as its
 * weapon IDs joined by '|'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Config;
using GameState.Loot;
using GameState.Loot.Drops;
using GameState.Loot.Trades;
using GameState.Persistence.Models;
using UnityEngine;

namespace GameState.Models
{
    /// <summary>
    /// The bloodlust meter: currency fills it, and each time it is full a drop of weapons is given
    /// and kept pending until the player sees it. Also keeps the Murder Marathon records and the
    /// weapon trade recipes.
    /// </summary>
    public class LootModel : ModelBase
    {
        /// <summary>
        /// First in, first out: drops are shown in the order they were earned.
        /// </summary>
        private readonly Queue<WeaponModel[]> _pendingLootDrops = new Queue<WeaponModel[]>();
        /// <summary>
        /// The level of the last extra-currency offer, kept so the same level is not offered twice
        /// in a row.
        /// </summary>
        private string _lastExtraCurrencyLevelID;

        public LootModel()
        {
        }

        public GameModel Game { get; protected set; }
        public LootConfig Config { get; protected set; }
        public int Currency { get; protected set; }
        public int LootDropCount { get; protected set; }
        public int GrindTimesPlayed { get; protected set; }
        public int GrindTotalKills { get; protected set; }
        public int GrindHighScore { get; protected set; }
        public WeaponTradeRecipe[] WeaponTradeRecipes { get; protected set; }
        public WeaponModel[] FirstWeaponDropOptions { get; protected set; }

        public int LootUnlockAmount { get { return Config.LootUnlockAmount; } }
        public int WinAmount { get { return Config.WinAmount; } }
        public int LoseAmount { get { return Config.LoseAmount; } }
        public int WatchAdAmount { get { return Config.WatchAdAmount; } }
        public float ReplayLevelModifier { get { return Config.ReplayLevelModifier; } }
        public float TradePercentChanceOfTier3 { get { return Config.TradePercentChanceOfTier3; } }
        public float GrindDifficultyModifier { get { return Config.GrindDifficultyModifier; } }
        public float GrindOneEasyHitChance { get { return Config.GrindOneEasyHitChance; } }
        public float GrindOneEasyHitMinRoundsBeforeActive { get { return Config.GrindOneEasyHitMinRoundsBeforeActive; } }
        public int PercentChanceGrindAd { get { return Config.GrindPercentChanceAd; } }

        public bool IsLootDropPending
        {
            get { return _pendingLootDrops.Count > 0; }
        }

        public IEnumerable<ILootItem> GetNextPendingLootDropItems()
        {
            if (!IsLootDropPending)
            {
                throw new Exception("No loot drop is pending");
            }

            // The save flag is set because the queue is saved and is about to shrink.
            Game.SetSaveFlag();
            return _pendingLootDrops.Dequeue();
        }

        /// <summary>
        /// A replayed level earns less: the amount is scaled by the modifier once for each earlier
        /// win. Every time the meter fills, a drop is given and the meter starts again, keeping the
        /// rest when the config lets currency roll over. Returns the amount added.
        /// </summary>
        public int AddCurrency(int amount, int? numReplays = null, float? replayModifier = null, bool setSaveFlag = true)
        {
            if (numReplays.HasValue && replayModifier.HasValue && numReplays.Value > 0)
            {
                // Example: 100 with a modifier of 0.5 and 2 replays gives 100 × 0.25 = 25. A
                // modifier above 1 would raise the amount instead.
                amount = Mathf.RoundToInt(amount * Mathf.Pow(replayModifier.Value, numReplays.Value));
            }

            Currency += amount;
            // The check that LootUnlockAmount is above zero keeps the loop from running forever
            // when the unlock amount is zero. Example with an amount of 50: 90 plus 70 is 160.
            // With rollover, drops come at 160, 110 and 60, leaving 10; without rollover, one drop
            // leaves 0.
            while (Currency >= LootUnlockAmount && LootUnlockAmount > 0)
            {
                // Only while LootDropCount is still 0 is the drop built as the first drop ever.
                var drop = new BloodlustLootDrop(Game, LootDropCount == 0);
                // The weapons are given inside UnwrapItems when the meter fills; the queue only
                // holds them until they are shown.
                _pendingLootDrops.Enqueue(drop.UnwrapItems().Cast<WeaponModel>().ToArray());
                LootDropCount++;
                Currency = Config.CurrencyRollsOver ? Currency - LootUnlockAmount : 0;
            }

            if (setSaveFlag)
            {
                Game.SetSaveFlag();
            }

            // Returns the amount after replay scaling, not what is left in the meter.
            return amount;
        }

        /// <summary>
        /// A Murder Marathon round count: each kill earns GrindAmountPerKill. Returns the amount added.
        /// </summary>
        public int PlayedGrind(int numTimesWon)
        {
            GrindTimesPlayed++;
            GrindTotalKills += numTimesWon;
            GrindHighScore = Math.Max(GrindHighScore, numTimesWon);
            // The replay modifier is not applied here. Example: 2.4 per kill times 3 kills is 7.2,
            // which rounds to 7.
            return AddCurrency(Mathf.RoundToInt(Config.GrindAmountPerKill * numTimesWon));
        }

        /// <summary>
        /// Extra currency is offered by chance, and at most once for the same level in a row.
        /// </summary>
        public bool ShouldOfferExtraCurrency(string levelID)
        {
            // A null levelID never blocks an offer.
            if (levelID != null && levelID == _lastExtraCurrencyLevelID)
            {
                return false;
            }

            // With PercentChanceOfferAd at 30, a roll below 30 makes the offer; at 0 no offer is
            // ever made, at 100 one always is.
            if (UnityEngine.Random.Range(0f, 100f) >= Config.PercentChanceOfferAd)
            {
                return false;
            }

            // Recorded only when an offer is made, so a failed roll does not block the same level
            // next time.
            _lastExtraCurrencyLevelID = levelID;
            return true;
        }

        protected override void Configure(ConfigBase config, ModelBase parent, int? setIndex)
        {
            base.Configure(config, parent, setIndex);
            Config = (LootConfig)config;
            Game = (GameModel)parent;
            // The starting amount from config; a later load overwrites it.
            Currency = Config.StartingCurrency;

            var weapons = Game.AllWeapons;
            // First throws when a configured weapon has no model with its InternalID, so every
            // weapon named in the recipes or first-drop options must be among Game.AllWeapons.
            Func<WeaponConfig, WeaponModel> find = c => weapons.First(w => w.ID == c.InternalID);
            WeaponTradeRecipes = (Config.WeaponTradeRecipes ?? new List<WeaponTradeRecipeConfig>())
                .Select(r => new WeaponTradeRecipe(find(r.Weapon1), find(r.Weapon2), find(r.Weapon3), find(r.Prize))).ToArray();
            var firstOptions = Game.WeaponListConfig.FirstWeaponDropOptions ?? new List<WeaponConfig>();
            FirstWeaponDropOptions = firstOptions.Select(find).ToArray();
        }

        public override PersistableObjectBase ToPersistableObject()
        {
            return new PersistLoot
            {
                ID = ID,
                Currency = Currency,
                LootDropCount = LootDropCount,
                PendingLootDrops = _pendingLootDrops.Select(d => string.Join("|", d.Select(w => w.ID))).ToArray(),
                LastExtraCurrencyLevelID = _lastExtraCurrencyLevelID,
                GrindTimesPlayed = GrindTimesPlayed,
                GrindHighScore = GrindHighScore,
                GrindTotalKills = GrindTotalKills
            };
        }

        protected override void FromPersistableObjectImplementation(PersistableObjectBase persistableObject)
        {
            var loot = (PersistLoot)persistableObject;
            Currency = loot.Currency;
            LootDropCount = loot.LootDropCount;
            _lastExtraCurrencyLevelID = loot.LastExtraCurrencyLevelID;
            GrindTimesPlayed = loot.GrindTimesPlayed;
            GrindHighScore = loot.GrindHighScore;
            GrindTotalKills = loot.GrindTotalKills;

            // Cleared first so a load replaces the queue instead of adding to it.
            _pendingLootDrops.Clear();
            foreach (var drop in loot.PendingLootDrops ?? new string[0])
            {
                // IDs with no matching weapon are dropped, so a restored drop can be shorter than
                // the saved one, or empty.
                _pendingLootDrops.Enqueue(drop.Split('|').Select(id => Game.AllWeapons.FirstOrDefault(w => w.ID == id)).Where(w => w != null).ToArray());
            }
        }
    }
}
