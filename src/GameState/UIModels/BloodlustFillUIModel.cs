/*
 * Turns a bloodlust gain into the values a fill bar animates between: the fill before and after,
 * each as a fraction of the full amount capped at 1, and the rank before and after. Reaching a
 * full bar raises the rank by one. When game state exists, it also reports that level-up to
 * analytics with counts of unlocked weapons and total weapon quantities for each of the three
 * tiers.
 */
using GameState.Models;
using System;
using System.Linq;

namespace GameState.UIModels
{
    public class BloodlustFillUIModel
    {
        float _fullAmount;

        public BloodlustFillUIModel(int fullAmount, int before, int amountToAdd, int bloodlustRank)
        {
            _fullAmount = fullAmount;
            this.NormalizedBefore = this.NormalizeAmount(before);
            // Example: fullAmount 100, before 40, amountToAdd 70 gives 0.4 and 1.1, and 1.1 is
            // capped to 1.0.
            this.NormalizedAfter = this.NormalizeAmount(before + amountToAdd);
            this.BloodlustRankBefore = bloodlustRank;
            this.BloodlustRankAfter = bloodlustRank;

            // Only an exact 1.0 counts as full; the cap in NormalizeAmount turns any overshoot
            // into exactly 1.0, so overfilling also ranks up. The gain is still a single rank,
            // however large the overshoot.
            if(NormalizedAfter == 1.0f)
            {
                BloodlustRankAfter++;

                // Analytics is skipped when no GameStateBehaviour exists, so the model can still
                // be built without game state.
                if (GameStateBehaviour.Instance != null)
                {

                    GameStateBehaviour.Instance.Analytics.BloodlustLevelUp(
                            BloodlustRankAfter,
                            GameStateBehaviour.Instance.UIGameModel.Weapons.Count(w => w.Tier == WeaponTier.Tier1 && w.Locked == false),
                            GameStateBehaviour.Instance.UIGameModel.Weapons.Count(w => w.Tier == WeaponTier.Tier2 && w.Locked == false),
                            GameStateBehaviour.Instance.UIGameModel.Weapons.Count(w => w.Tier == WeaponTier.Tier3 && w.Locked == false),
                            GameStateBehaviour.Instance.UIGameModel.Weapons.Where(w => w.Tier == WeaponTier.Tier1).Sum(w => w.Quantity),
                            GameStateBehaviour.Instance.UIGameModel.Weapons.Where(w => w.Tier == WeaponTier.Tier2).Sum(w => w.Quantity),
                            GameStateBehaviour.Instance.UIGameModel.Weapons.Where(w => w.Tier == WeaponTier.Tier3).Sum(w => w.Quantity)
                            );
                }
            }
        }

        public float NormalizedBefore { get; private set; }
        public float NormalizedAfter { get; private set; }
        public int BloodlustRankBefore { get; private set; }
        public int BloodlustRankAfter { get; private set; }

        float NormalizeAmount(float amount)
        {
            // Divides amount by the full amount, so half of 200 gives 0.5. Negative amounts are
            // not raised to 0.
            var normalized = 1.0f / this._fullAmount * amount;
            if (normalized > 1.0f)
            {
                normalized = 1.0f;
            }
            return normalized;
        }
    }
}
