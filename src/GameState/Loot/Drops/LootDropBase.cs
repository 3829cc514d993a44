/*
 * Builds weapon drops and hands them to the player. A subclass chooses the weapons in PickWeapons,
 * and UnwrapItems gives them and returns them as loot items. RollWeapons fills a drop one slot at
 * a time, and PickWeapon draws one random weapon from a set of options. Both helpers are static
 * and work only from the game model passed to them, using Unity's shared random state.
 */
using System.Collections.Generic;
using System.Linq;
using GameState.Models;

namespace GameState.Loot.Drops
{
    /// <summary>
    /// A drop of weapons: the guaranteed higher tiers first, the rest rolled by tier chances (in
    /// percent). Unwrapping it gives the weapons to the player.
    /// </summary>
    public abstract class LootDropBase
    {
        protected readonly GameModel _gameModel;

        protected LootDropBase(GameModel gameModel)
        {
            _gameModel = gameModel;
        }

        protected abstract WeaponModel[] PickWeapons();

        /// <summary>
        /// Each call picks again, so calling it twice gives the player two different drops.
        /// </summary>
        public IEnumerable<ILootItem> UnwrapItems()
        {
            var weapons = PickWeapons();
            GiveWeapons(weapons);
            return weapons;
        }

        public static void GiveWeapons(IEnumerable<WeaponModel> weapons)
        {
            foreach (var weapon in weapons)
            {
                // A locked weapon is unlocked before its quantity is raised, so a first copy both
                // opens the weapon and counts as one.
                if (weapon.Locked)
                {
                    weapon.Unlock();
                }
                weapon.IncrementQuantity();
            }
        }

        public static WeaponModel[] RollWeapons(GameModel gameModel, int count, int guaranteedTier2, int guaranteedTier3,
            float percentChanceTier2, float percentChanceTier3)
        {
            var result = new List<WeaponModel>();
            // Example: count 3, guaranteedTier3 1, guaranteedTier2 1 gives slot 0 Tier3, slot 1
            // Tier2 and a rolled tier for slot 2. If the guarantees add up to more than count,
            // only count slots are filled.
            for (var i = 0; i < count; i++)
            {
                WeaponTier tier;
                if (i < guaranteedTier3)
                {
                    tier = WeaponTier.Tier3;
                }
                else if (i < guaranteedTier3 + guaranteedTier2)
                {
                    tier = WeaponTier.Tier2;
                }
                else
                {
                    // With a Tier3 chance of 5 and a Tier2 chance of 20, a roll below 5 gives
                    // Tier3, 5 up to 25 gives Tier2, and the rest give Tier1. Chances that add up
                    // to 100 or more leave no Tier1.
                    var roll = UnityEngine.Random.Range(0f, 100f);
                    tier = roll < percentChanceTier3 ? WeaponTier.Tier3
                        : roll < percentChanceTier3 + percentChanceTier2 ? WeaponTier.Tier2 : WeaponTier.Tier1;
                }
                result.Add(PickWeapon(gameModel, gameModel.AllWeapons.Where(w => w.Tier == tier)));
            }
            // A slot is null only when no weapon but the unarmed one exists, so the array can be
            // shorter than count.
            return result.Where(w => w != null).ToArray();
        }

        /// <summary>
        /// Any weapon but the unarmed one; when a tier has none, any weapon at all.
        /// </summary>
        protected static WeaponModel PickWeapon(GameModel gameModel, IEnumerable<WeaponModel> options)
        {
            var choices = options.Where(w => w != gameModel.UnarmedWeapon).ToArray();
            if (choices.Length == 0)
            {
                choices = gameModel.AllWeapons.Where(w => w != gameModel.UnarmedWeapon).ToArray();
            }
            // The integer Range excludes its maximum, so the index is 0 to Length - 1.
            return choices.Length == 0 ? null : choices[UnityEngine.Random.Range(0, choices.Length)];
        }
    }
}
