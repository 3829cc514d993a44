/*
 * Lists what the store offers, split by product kind into separate lists of episodes, standalone
 * characters, weapon packs and DLC packs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Config.Store {
	[CreateAssetMenu(fileName = "New Store", menuName = "Game Config/Store/Store Config", order = 100)]
    public class StoreConfig : ConfigBase {
	    public List<EpisodeProductConfig> EpisodesForSale;
	    public List<CharacterProductConfig> StandaloneCharactersForSale;
	    public List<WeaponPackProductConfig> WeaponPacksForSale;
	    public List<DLCPackProductConfig> DLCPacksForSale;
    }
}
