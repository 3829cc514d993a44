using System;

namespace GameState.Persistence.Models
{
    /// <summary>
    /// The save file: the GameConfig version it was written under, and the game state's JSON
    /// compressed as that config says, so a save from an older config is read with that config.
    /// </summary>
    [Serializable]
    public class VersionedSaveFile
    {
        public int GameConfigVersion;
        public string Data;
    }
}
