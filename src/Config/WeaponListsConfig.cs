/*
 * Splits weapons into three tier lists plus the options offered as the first weapon drop.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Config
{
	[CreateAssetMenu(fileName = "New Weapon List", menuName = "Game Config/Weapon List Config", order = 4)]
    public class WeaponListsConfig : ConfigBase {
        public List<WeaponConfig> Tier1;
        public List<WeaponConfig> Tier2;
        public List<WeaponConfig> Tier3;

        public List<WeaponConfig> FirstWeaponDropOptions;

        /// <summary>
        /// Builds a new array on each access, Tier1 first, with Union dropping repeats, so a weapon
        /// listed in two tiers appears once.
        /// </summary>
        public WeaponConfig[] AllWeapons
        {
            get
            {
                return Tier1.Union(Tier2).Union(Tier3).ToArray();
            }
        }
    }
}
