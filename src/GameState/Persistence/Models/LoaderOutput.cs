/*
 * Pairs a loaded save file with its metadata; both are set in the constructor and can't be changed
 * from outside.
 */
namespace GameState.Persistence.Models
{
    public class LoaderOutput
    {
        public LoaderOutput(SaveGameMetadata saveGameMetadata, VersionedSaveFile saveFile)
        {
            Metadata = saveGameMetadata;
            SaveFile = saveFile;
        }

        public SaveGameMetadata Metadata { get; private set; }
        public VersionedSaveFile SaveFile { get; private set; }
    }
}
