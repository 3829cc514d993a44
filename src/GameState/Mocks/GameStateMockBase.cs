/*
 * Base for Unity components that build a GameModel in memory for tests, without loaded game data.
 * Subclasses implement CreateMockGameState and use the protected helpers to generate character,
 * series and weapon configs as ScriptableObject instances with numbered IDs; item 0 of each kind
 * starts unlocked and the rest start locked. The three public Default* configs are templates whose
 * prefabs and presentation values are copied into every generated config. The level template may
 * be left null, but the character and weapon templates are read without a null check.
 */
using System;
using System.Linq;
using Config;
using GameState.Models;
using GameState.Persistence.Compressors;
using UnityEngine;
using System.Collections.Generic;
using GameState.Interfaces;
using Purchasing;

namespace GameState.Mocks
{
    /// <summary>
    /// Derives from MonoBehaviour so a subclass can sit on a scene object with its template configs
    /// set in the inspector.
    /// </summary>
    public abstract class GameStateMockBase : MonoBehaviour
    {
        /// <summary>
        /// Template for generated levels; only XmlFile and LevelDecorationPrefab are taken from it,
        /// and both stay null when it is unset.
        /// </summary>
        public LevelConfig DefaultLevelConfig;
        /// <summary>
        /// Template for generated characters; only its Prefab is copied.
        /// </summary>
        public CharacterConfig DefaultCharacterConfig;
        /// <summary>
        /// Template for generated weapons; its prefab and its UI presentation position, scale and
        /// rotation are copied into every weapon.
        /// </summary>
        public WeaponConfig DefaultWeaponConfig;

        /// <summary>
        /// Each concrete mock implements this to assemble and return a complete game model from the
        /// helpers below.
        /// </summary>
        public abstract GameModel CreateMockGameState();

        /// <summary>
        /// Builds numSeries series, each with numEpisodesPerSeries episodes, each with
        /// numLevelsPerEpisode levels, so arguments 1, 10, 10 create 100 level configs. Every inner
        /// Select is forced with ToList inside its enclosing lambda, so configs are created in
        /// series, episode, level order. The shared character counter advances in that same order.
        /// </summary>
        protected List<SeriesConfig> CreateSeriesConfig(int numSeries, int numEpisodesPerSeries, int numLevelsPerEpisode,
                                                        List<CharacterConfig> characters)
        {
            // Shared by every episode of every series and never reset per series. Episodes take
            // characters[0], characters[1] and so on, and once the counter reaches
            // characters.Count every further episode gets characters[0]. With 12 characters and 10
            // episodes, episodes 0 to 9 get characters 0 to 9. An empty characters list throws as
            // soon as the first episode is built.
            var charIndex = 0;
            return Enumerable.Range(0, numSeries).Select(si => {
                                                           var seriesConfig =
                                                               ScriptableObject.CreateInstance<SeriesConfig>();
                                                           // Series, episode and level IDs each count from 0
                                                           // inside their parent, so episode IDs restart in
                                                           // each series and level IDs restart in each episode;
                                                           // the BabelIDs follow the same pattern.
                                                           seriesConfig.InternalID = "TestSeries_" + si;
                                                           seriesConfig.Name_BabelID = "series_" + si;
                                                           // Only the first series starts unlocked; series si
                                                           // costs si * 1000, so series 2 costs 2000.
                                                           seriesConfig.Locked = si > 0;
                                                           seriesConfig.Price = si * 1000;
                                                           seriesConfig.Episodes = Enumerable.Range(
                                                               0, numEpisodesPerSeries).Select(ci => {
                                                                                                   var episodeConfig =
                                                                                                       ScriptableObject
                                                                                                           .
                                                                                                           CreateInstance
                                                                                                           <
                                                                                                           EpisodeConfig
                                                                                                           >();
                                                                                                   episodeConfig.
                                                                                                       InternalID =
                                                                                                       "TestEpisode_" +
                                                                                                       ci;
                                                                                                   episodeConfig.
                                                                                                       Name_BabelID =
                                                                                                       "episode_" + ci;
                                                                                                   // Episode 0 of each series starts unlocked; episode
                                                                                                   // ci costs ci * 500, so episode 3 costs 1500.
                                                                                                   episodeConfig.Locked
                                                                                                       = ci > 0;
                                                                                                   episodeConfig.
                                                                                                       Price = ci * 500;
                                                                                                   // The post-increment happens only in the branch that
                                                                                                   // hands out a new character, so the counter stops at
                                                                                                   // characters.Count and never indexes past the list.
                                                                                                   episodeConfig.
                                                                                                       DefaultCharacter =
                                                                                                       charIndex >=
                                                                                                       characters.Count
                                                                                                           ? characters
                                                                                                                 [0]
                                                                                                           : characters
                                                                                                                 [charIndex++];
                                                                                                   // Each episode gets its own new list of level
                                                                                                   // configs.
                                                                                                   episodeConfig.
                                                                                                       Levels = Enumerable
                                                                                                           .Range(
                                                                                                            0,
                                                                                                            numLevelsPerEpisode)
                                                                                                           .Select(
                                                                                                            li => {
                                                                                                                var levelConfig =
                                                                                                                    ScriptableObject
                                                                                                                        .
                                                                                                                        CreateInstance
                                                                                                                        <
                                                                                                                        LevelConfig
                                                                                                                        >();
                                                                                                                levelConfig.
                                                                                                                    InternalID =
                                                                                                                    "TestLevel_" +
                                                                                                                    li;
                                                                                                                levelConfig.
                                                                                                                    Name_BabelID =
                                                                                                                    "level_" +
                                                                                                                    li;
                                                                                                                // Every generated level is Medium difficulty and
                                                                                                                // free, and level 0 of each episode is its only
                                                                                                                // unlocked level.
                                                                                                                levelConfig.
                                                                                                                    Difficulty =
                                                                                                                    LevelDifficulty
                                                                                                                        .
                                                                                                                        Medium;
                                                                                                                levelConfig.
                                                                                                                    Locked =
                                                                                                                    li > 0;
                                                                                                                levelConfig.
                                                                                                                    Price =
                                                                                                                    0;
                                                                                                                // The null checks let the mock run without a level
                                                                                                                // template; levels then have no XML file or
                                                                                                                // decoration prefab.
                                                                                                                levelConfig.
                                                                                                                    XmlFile = DefaultLevelConfig ==
                                                                                                                              null
                                                                                                                                  ? null
                                                                                                                                  : DefaultLevelConfig.
                                                                                                                                      XmlFile;
                                                                                                                levelConfig.
                                                                                                                    LevelDecorationPrefab =
                                                                                                                    DefaultLevelConfig ==
                                                                                                                    null
                                                                                                                        ? null
                                                                                                                        : DefaultLevelConfig.
                                                                                                                            LevelDecorationPrefab;
                                                                                                                return
                                                                                                                    levelConfig
                                                                                                                        ;
                                                                                                            }).ToList();
                                                                                                   return episodeConfig;
                                                                                               }).ToList();
                                                           return seriesConfig;
                                                       }).ToList();
        }

        /// <summary>
        /// Creates numCharacters free characters; character 0 is unlocked and the rest are locked.
        /// All of them share the template's Prefab, so DefaultCharacterConfig must be assigned
        /// whenever numCharacters is above zero.
        /// </summary>
        protected List<CharacterConfig> CreateCharacterConfigs(int numCharacters)
        {
            return Enumerable.Range(0, numCharacters)
                             .Select(i => {
                                         var characterConfig =
                                             ScriptableObject.CreateInstance<CharacterConfig>();
                                         characterConfig.InternalID = "character_" + i;
                                         characterConfig.Price = 0;
                                         characterConfig.Name_BabelID = "character_name_" + i;
                                         characterConfig.Locked = i > 0;
                                         characterConfig.Prefab = DefaultCharacterConfig.Prefab;
                                         characterConfig.Description_BabelID = "character_description_" + i;

                                         return characterConfig;
                                     }).ToList();
        }

        /// <summary>
        /// Creates numWeapons weapons. Indexes below tier2StartIndex are Tier1, indexes below
        /// tier3StartIndex are Tier2 and the rest are Tier3. With 108, 59, 95 that gives 59 Tier1,
        /// 36 Tier2 and 13 Tier3 weapons. If tier3StartIndex is not above tier2StartIndex, no Tier2
        /// weapons are made.
        /// </summary>
        protected List<WeaponConfig> CreateWeaponConfigs(int numWeapons, int tier2StartIndex, int tier3StartIndex)
        {
            return Enumerable.Range(0, numWeapons)
                             .Select(i => {
                                         var weaponConfig = ScriptableObject.CreateInstance<WeaponConfig>();
                                         weaponConfig.InternalID = "weapon_" + i;
                                         // Price rises by 5 per index, so weapon 0 is free and
                                         // weapon 10 costs 50.
                                         weaponConfig.Price = i * 5;
                                         weaponConfig.Name_BabelID = "weapon_" + i;
                                         // Weapon 0 is the only weapon that starts unlocked.
                                         weaponConfig.Locked = i > 0;
                                         weaponConfig.Tier = i < tier2StartIndex
                                                                 ? WeaponTier.Tier1
                                                                 : (i < tier3StartIndex ? WeaponTier.Tier2 : WeaponTier.Tier3);
                                         // DefaultWeaponConfig is dereferenced here without a null
                                         // check, so it must be assigned.
                                         weaponConfig.WeaponPrefab = DefaultWeaponConfig.WeaponPrefab;
                                         weaponConfig.UIPresentationPosition = DefaultWeaponConfig.UIPresentationPosition;
                                         weaponConfig.UIPresentationScale = DefaultWeaponConfig.UIPresentationScale;
                                         weaponConfig.UIPresentationRotation = DefaultWeaponConfig.UIPresentationRotation;
                                         return weaponConfig;
                                     }).ToList();
        }
    }
}
