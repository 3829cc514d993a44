using System.Collections.Generic;
using GameState.Persistence.Compressors;
using Config.Store;
using UnityEngine;

namespace Config
{
    /// <summary>
    /// The root of the game's content: every series, character and weapon, the store, loot, daily,
    /// final kill, achievement and leaderboard configs, and the save file's version and compression.
    /// </summary>
    [CreateAssetMenu(fileName = "Game Config", menuName = "Game Config/Game Config", order = 0)]
    public class GameConfig : ScriptableObject
    {
        public int GameConfigVersion;
        public CompressionType SaveFileCompressionType;
        public List<SeriesConfig> Series;
        public List<CharacterConfig> Characters;
        public WeaponListsConfig WeaponList;
        public WeaponConfig StartingWeapon;
        public StoreConfig StoreConfig;
        public LootConfig LootConfig;
        public DailyConfig DailyConfig;
        public FinalKillConfig FinalKillConfig;
        public AchievementsConfig Achievements;
        public LeaderboardsConfig Leaderboards;
        public SettingsConfig AndroidDefaultSettings;
    }
}
