using System;
using GameState.CloudServices;

namespace GameState.Persistence.Models
{
    /// <summary>
    /// The whole saved game, as written to the save file: every model's saved form, the current
    /// choices, and the flags (names and values side by side, since the serializer writes no
    /// dictionaries).
    /// </summary>
    [Serializable]
    public class PersistGameState : PersistableObjectBase
    {
        public int GameConfigVersion;
        public PersistSeries[] Series;
        public PersistEpisode[] Episodes;
        public PersistLevel[] Levels;
        public PersistCharacter[] Characters;
        public PersistWeapon[] Weapons;
        public PersistStore Store;
        public PersistLoot Loot;
        public PersistDaily Daily;
        public string PlayingLevelID;
        public string LastPlayedEpisodeID;
        public string CurrentCharacterID;
        public string CurrentWeaponID;
        public string[] FlagNames;
        public bool[] FlagValues;
        public AppRatingChoice AppRatingChoice;
        public int TotalMotherHelpClicks;
    }
}
