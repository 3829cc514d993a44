/*
 * Sells several items as one pack, with lists of episodes, characters and weapon packs, plus the
 * Steam bundle store address that the header asks for.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Config.Store
{
    [CreateAssetMenu(fileName = "New DLC Pack", menuName = "Game Config/Store/DLC Pack Product Config", order = 3)]
    public class DLCPackProductConfig : ProductConfigBase {
        [Header("DLC Bundles need the store URL, not the Steam App ID")]
        public string SteamBundleURL;

        public List<EpisodeConfig> Episodes;
        public List<CharacterConfig> Characters;
        public List<WeaponPackProductConfig> WeaponPacks;
    }
}
