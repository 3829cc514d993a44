/*
 * Stores the internal weapon ID from a weapon config and serves as the base for asset sets that
 * hold more data.
 */
using UnityEngine;
using System;
using Config;

namespace GameState.Weapons
{
    public class WeaponAssetsBase
    {
        public string WeaponID { get; set; }

        public WeaponAssetsBase(WeaponConfig weaponConfig)
        {
            // Rejects a null config before InternalID is read.
            if(weaponConfig == null)
            {
                throw new Exception("Cannot create weapon assets with null weapon config");
            }

            WeaponID = weaponConfig.InternalID;
        }
    }
}
