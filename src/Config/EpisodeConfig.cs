/*
 * An episode as a designer asset: its store text and art, the killer it starts with, which cop
 * type hunts in it, the achievement for finishing it, its levels and victim pools, final victim
 * lines for each gender, and its default bonus kill cinematics.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Config
{
    [CreateAssetMenu(fileName = "New Episode", menuName = "Game Config/Episode Config", order = 2)]
    public class EpisodeConfig : ConfigBase
    {
        public string Subtitle_BabelID;
        public string Store_TitleLocID;
        public Sprite StoreArtLarge;
        public Sprite StoreArtSmall;
        public bool IsHidden;
        public bool RequiresPurchase;
        public CharacterConfig DefaultCharacter;
        public SmartCopType CopType;
        public Achievement CompletedAchievement;
        public GameObject _EpisodeSelectScreenPrefab;
        /// <summary>
        /// Levels in play order.
        /// </summary>
        public List<LevelConfig> Levels;
        public List<VictimConfig> RandomVictims;
        public List<VictimConfig> SpecialVictims;
        public List<string> FemaleFinalVictimText;
        public List<string> MaleFinalVictimText;
        public List<GameObject> DefaultBonusKillCinematics;
    }
}
