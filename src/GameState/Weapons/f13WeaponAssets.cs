/*
 * Collects a weapon's prefab, UI presentation position, scale and rotation, weapon type and name
 * hash from a WeaponConfig. The base constructor first takes the config's ID.
 */
using UnityEngine;
using System;
using Config;

namespace GameState.Weapons
{
    public class f13WeaponAssets : WeaponAssetsBase
    {
        public GameObject Prefab { get; protected set; }

        public Vector3 UIPresentationPosition { get; protected set; }
        public Vector3 UIPresentationScale { get; protected set; }
        public Vector3 UIPresentationRotation { get; protected set; }
        public WeaponType WeaponType { get; protected set; }
        public int NameHashID { get; protected set; }

        public f13WeaponAssets(WeaponConfig weaponConfig) 
            :base(weaponConfig)
        {
            // The base constructor has already thrown on a null config, so weaponConfig is used
            // here without a check.
            Prefab = weaponConfig.WeaponPrefab;

            UIPresentationPosition = weaponConfig.UIPresentationPosition;
            UIPresentationScale = weaponConfig.UIPresentationScale;
            UIPresentationRotation = weaponConfig.UIPresentationRotation;
            WeaponType = weaponConfig.Type;
            NameHashID = weaponConfig.NameHashID;
        }
    }
}
