/*
 * Describes one playable level as an editor-created asset: its hint key and solution text,
 * difficulty, XML layout file, decoration prefab and floor, final victim, music, game events,
 * optional cinematics and layout padding. It only stores data, and FreeHint starts false.
 */
using Config.Store;
using System.Collections.Generic;
using UnityEngine;

namespace Config
{
    [CreateAssetMenu(fileName = "New Level", menuName = "Game Config/Level Config", order = 1)]
    public class LevelConfig : ConfigBase {
        public string Hint_BabelID;
        public string Hint_Solution;
        public LevelDifficulty Difficulty;
        public TextAsset XmlFile;
        public DecorationsBehaviour LevelDecorationPrefab;
        public FloorConfig Floor;
        public VictimConfig FinalVictim;
        public AudioClip BackgroundMusic;
        public bool KeepDirectionalWalls;
        [Space(10)] public List<GameEventConfig> LevelEvents;
        public GameObject PreCinematic;
        public GameObject PostCinematic;
        public GameObject BonusKillCinematic;
        public float WidthPadding;
        public float HeightPadding;
        public bool FreeHint = false;
    }
}
