/*
 * Tracks how many copies of one weapon are owned and how often it was equipped, reading its type,
 * tier and animation assets from a WeaponConfig set in Configure. Configure must run before the
 * other members, because the config and the owning GameModel are read by most properties and by
 * the achievement checks. Gaining a copy through IncrementQuantity can report a per-weapon unlock
 * achievement and a tier-completion achievement to the GameModel.
 */
namespace GameState.Models
{
    using System;
    using System.Linq;
    using Config;
    using GameState.Loot;
    using GameState.Persistence.Models;
    using GameState.Weapons;
    using UnityEngine;

    public class WeaponModel : ModelBase, ILootItem
    {
        private GameModel _gameModel;
        private WeaponConfig _weaponConfig;

        public WeaponModel() : base()
        {

        }

        public WeaponType Type
        {
            get { return _weaponConfig.Type; }
        }

        public WeaponTier Tier
        {
            get { return _weaponConfig.Tier; }
        }

        public LootType LootType
        {
            get { return LootType.Weapon; }
        }

        /// <summary>
        /// ToArray builds a new array on each read, so callers can change the result without
        /// touching the config.
        /// </summary>
        public GameObject[] AnimationPrefabs
        {
            get { return _weaponConfig.AnimationPrefabs.ToArray(); }
        }

        public BonusKillInfo[] BonusKillAnimations
        {
            get { return _weaponConfig.BonusKillAnimations.ToArray(); }
        }

        public int Quantity
        {
            get;
            protected set;
        }

        public int NumTimesEquipped
        {
            get;
            protected set;
        }

        public WeaponAssetsBase WeaponAssets
        {
            get;
            protected set;
        }

        public void IncrementQuantity()
        {
            // The count is raised before the tier check, so this weapon already counts as owned
            // when its whole tier is tested.
            this.Quantity++;

            this.CheckAllInTierAchievement();

            if (this._weaponConfig.UnlockAchievement != null)
            {
                this._gameModel.ReportUniqueAchievement(this._weaponConfig.UnlockAchievement.Type, true);
            }
        }

        public void DecrementQuantity()
        {
            // Counts stay at zero or above: decrementing at zero throws instead of going negative.
            if (this.Quantity - 1 < 0)
            {
                throw new Exception("Cannot decrement weapon count below zero");
            }

            this.Quantity--;
        }

        public void Equip()
        {
            this.NumTimesEquipped++;
        }

        public override PersistableObjectBase ToPersistableObject()
        {
            return new PersistWeapon()
            {
                ID = this.ID,
                Locked = this.Locked,
                Quantity = this.Quantity,
                NumTimesEquipped = this.NumTimesEquipped
            };
        }

        protected override void FromPersistableObjectImplementation(PersistableObjectBase persistableObject)
        {
            var persistWeapon = (PersistWeapon)persistableObject;
            this.Locked = persistWeapon.Locked;
            this.Quantity = persistWeapon.Quantity;
            this.NumTimesEquipped = persistWeapon.NumTimesEquipped;
        }

        /// <summary>
        /// The parent must be a GameModel and the config a WeaponConfig, or the casts throw
        /// InvalidCastException. Both counts restart at zero on every call.
        /// </summary>
        protected override void Configure(ConfigBase config, ModelBase parent, int? setIndex = null)
        {
            base.Configure(config, parent, setIndex);

            this._gameModel = (GameModel)parent;
            this._weaponConfig = (WeaponConfig)config;
            Quantity = 0;
            NumTimesEquipped = 0;

            WeaponAssets = new f13WeaponAssets(_weaponConfig);
        }

        /// <summary>
        /// Reports a tier achievement once every weapon in the GameModel that shares this tier is
        /// unlocked and owned at least once. Tier2 maps to silver, Tier3 to gold, and Tier1 or any
        /// other tier to bronze; for example, owning every Tier3 weapon reports GoldWeapon.
        /// </summary>
        private void CheckAllInTierAchievement()
        {
            var isAllInTierOwned = _gameModel.AllWeapons.Where(w => w.Tier == this.Tier).All(w => !w.Locked && w.Quantity > 0);
            if (isAllInTierOwned)
            {
                AchievementType achievementType;
                switch (this.Tier)
                {
                    case WeaponTier.Tier2:
                        achievementType = AchievementType.SilverWeapon;
                        break;
                    case WeaponTier.Tier3:
                        achievementType = AchievementType.GoldWeapon;
                        break;
                    case WeaponTier.Tier1:
                    default:
                        achievementType = AchievementType.BronzeWeapon;
                        break;
                }

                _gameModel.ReportUniqueAchievement(achievementType, true);
            }
        }
    }
}
