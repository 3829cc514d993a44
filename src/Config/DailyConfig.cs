using System.Collections.Generic;
using UnityEngine;

namespace Config
{
    /// <summary>
    /// Daily Death: the streak's length, the pool of level files the day's level is picked from, and
    /// the victims and look those levels share.
    /// </summary>
    [CreateAssetMenu(fileName = "Daily Config", menuName = "Game Config/Daily Config", order = 100)]
    public class DailyConfig : ConfigBase
    {
        public int StreakLength;
        public List<TextAsset> DailyLevelXmlFiles;
        public List<VictimConfig> RandomVictims;
        public List<VictimConfig> SpecialVictims;
        public DecorationsBehaviour LevelDecorationPrefab;
        public FloorConfig Floor;
    }
}
