using System.Collections.Generic;
using Config;
using Gameplay.Maps;
using Victims;

namespace GameState.Levels
{
    /// <summary>
    /// The level's map, read from its file once when the level is set, and the looks of its
    /// victims, picked once per play so a restart brings back the same people.
    /// </summary>
    public class f13LevelAssets : LevelAssetsBase
    {
        public LevelFile Map { get; protected set; }
        /// <summary>
        /// The SWAT team that drops in when a countdown runs out.
        /// </summary>
        public SmartCopType CopType { get; protected set; }
        public List<VictimDesign> VictimDesigns { get; protected set; }

        /// <summary>
        /// The design of the one victim left alive, once only one is.
        /// </summary>
        public VictimDesign FinalVictimDesign { get; set; }

        public f13LevelAssets(LevelConfig config, SmartCopType copType) : base(config)
        {
            CopType = copType;
            Map = LevelFile.Parse(config.XmlFile.text);
            VictimDesigns = new List<VictimDesign>();
        }
    }
}
