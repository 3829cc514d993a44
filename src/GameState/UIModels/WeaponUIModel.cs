/*
 * Presents one weapon model to the UI. Number, type, tier, animation prefabs and assets are copied
 * once in the constructor. Quantity, bonus kill animations and equip state are read live from the
 * model. RefreshFromConfig can later replace the copied assets with ones built from a config.
 */
using System;
using UnityEngine;
using GameState.Models;
using GameState.Weapons;
using Config;

namespace GameState.UIModels
{
    public class WeaponUIModel : UIModelBase
    {
        WeaponModel _weaponModel;

        public int Number { get; private set; }
        public WeaponType Type { get; private set; }
        public WeaponTier Tier { get; private set; }
        public GameObject[] AnimationPrefabs { get; private set; }
        public BonusKillInfo[] BonusKillAnimations { get { return _weaponModel.BonusKillAnimations; } }
        public int Quantity { get { return _weaponModel.Quantity; } }
        public WeaponAssetsBase WeaponAssets { get; private set; }

        public bool HasBeenEquipped
        {
            get
            {
                // A count of 1 or more gives true, and a count of 0 gives false.
                return _weaponModel.NumTimesEquipped > 0;
            }
        }

        public WeaponUIModel(WeaponModel model) :
            base(model)
        {
            _weaponModel = model;

            Number = model.NumberInSet;
            Type = model.Type;
            Tier = model.Tier;

            AnimationPrefabs = model.AnimationPrefabs;
            WeaponAssets = model.WeaponAssets;
        }
        
        public void RefreshFromConfig(Config.WeaponConfig config)
        {
            // Replaces the copied assets with new ones. The property is typed WeaponAssetsBase, so
            // a caller needs a cast to reach Prefab. A null config makes the base constructor
            // throw.
            WeaponAssets = new f13WeaponAssets(config);
        }
    }
}
