namespace GameState.Persistence.Models
{
    /// <summary>
    /// A save that was read: its game state, already carried over to the current GameConfig
    /// version, and where it came from.
    /// </summary>
    public class SavedGame
    {
        public SaveGameMetadata Metadata;
        public PersistGameState SavedState;
        public SaveGameSource Source;
    }
}
