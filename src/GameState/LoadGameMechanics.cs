/*
 * Loads the player's saved games at startup. StartLoad reads the local save through a LocalLoader
 * and, when UseCloud is set, the cloud save through an AndroidCloudLoader, then raises
 * FinishedLoading. Each loader's outcome goes through ReadSavedGame, which turns a successful load
 * into a SavedGame tagged with its source. That in turn calls ReadSaveFile, which decompresses the
 * data using the config version the save was written under and carries older saves forward. The
 * cloud loader is kept in a field so ResolveCloudConflict can reach it once StartLoad has begun a
 * cloud load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Config;
using GameState.Persistence;
using GameState.Persistence.Cloud;
using GameState.Persistence.Interfaces;
using GameState.Persistence.Local;
using GameState.Persistence.Models;
using UnityEngine;

namespace GameState
{
    /// <summary>
    /// Reads the local save and, when asked, then the cloud save, and raises FinishedLoading once
    /// both are in. A save that cannot be read is logged and left out (the local one backed up
    /// first); a cloud conflict waits for ResolveCloudConflict.
    /// </summary>
    public class LoadGameMechanics
    {
        private readonly GameConfig _gameConfig;
        private readonly List<GameConfig> _previousConfigVersions;
        private readonly EventHandler<ConflictEventArgs> _cloudConflictHandler;
        /// <summary>
        /// Set only by StartLoad when UseCloud is true; ResolveCloudConflict depends on it being
        /// set.
        /// </summary>
        private ILoader _cloudLoader;

        public LoadGameMechanics(GameConfig gameConfig, List<GameConfig> previousConfigVersions, bool useCloud,
            EventHandler<ConflictEventArgs> cloudConflictHandler)
        {
            _gameConfig = gameConfig;
            _previousConfigVersions = previousConfigVersions;
            _cloudConflictHandler = cloudConflictHandler;
            UseCloud = useCloud;
        }

        public event EventHandler FinishedLoading;

        public bool UseCloud { get; private set; }

        public SavedGame LocalSavedGame { get; private set; }

        public SavedGame CloudSavedGame { get; private set; }

        public void StartLoad(bool showLog)
        {
            var localLoader = new LocalLoader(SaveGameMechanics.SaveFileName, showLog);
            localLoader.Load(() => LocalSavedGame = ReadSavedGame(localLoader, SaveGameSource.Local));

            // Without the cloud, FinishedLoading is raised as soon as the local Load call returns,
            // and CloudSavedGame stays null.
            if (UseCloud == false)
            {
                OnFinishedLoading();
                return;
            }

            _cloudLoader = new AndroidCloudLoader(SaveGameMechanics.SaveFileName, showLog);
            // The handler is attached before Load so a conflict raised while loading reaches the
            // caller, and detached in the completion callback so it serves this one load.
            _cloudLoader.MultipleSaveGameConflict += _cloudConflictHandler;
            _cloudLoader.Load(() =>
            {
                _cloudLoader.MultipleSaveGameConflict -= _cloudConflictHandler;
                CloudSavedGame = ReadSavedGame(_cloudLoader, SaveGameSource.Cloud);
                OnFinishedLoading();
            });
        }

        public void ResolveCloudConflict(SaveGameMetadata keepSave, List<SaveGameMetadata> deleteSaves)
        {
            _cloudLoader.ResolveConflict(keepSave, deleteSaves);
        }

        private void OnFinishedLoading()
        {
            if (FinishedLoading != null)
            {
                FinishedLoading(this, EventArgs.Empty);
            }
        }

        private SavedGame ReadSavedGame(ILoader loader, SaveGameSource source)
        {
            if (loader.Result == FileOperationResult.Success)
            {
                try
                {
                    return new SavedGame
                    {
                        Metadata = loader.Output.Metadata,
                        SavedState = ReadSaveFile(loader.Output.SaveFile),
                        Source = source
                    };
                }
                catch (Exception e)
                {
                    // A failed decompression, parse or carry-over is only logged; control falls
                    // through to the local backup below, and null is returned.
                    Debug.Log("Error reading the " + source + " save: " + e.Message);
                }
            }
            else if (loader.Result == FileOperationResult.Error)
            {
                Debug.Log("Error reading the " + source + " save file");
            }
            else
            {
                // Any result other than Success or Error returns null with no log and no backup.
                return null;
            }

            // The next save overwrites a broken local save, so it is kept aside first.
            if (source == SaveGameSource.Local)
            {
                loader.BackupSaveFileLocally();
            }
            return null;
        }

        /// <summary>
        /// A save written under an older config is read with that config and carried over: applied
        /// to a model of the old config, and that model's state stamped with the current version.
        /// </summary>
        private PersistGameState ReadSaveFile(VersionedSaveFile saveFile)
        {
            // Example: a save stamped version 3 under current version 5 is read with version 3's
            // config when _previousConfigVersions holds one; if none matches, the current config
            // is used and the state is returned unchanged, still stamped 3.
            var config = saveFile.GameConfigVersion == _gameConfig.GameConfigVersion ? _gameConfig :
                _previousConfigVersions.FirstOrDefault(c => c.GameConfigVersion == saveFile.GameConfigVersion) ?? _gameConfig;

            // The compression type comes from the chosen config, so data written under an older
            // version is decompressed the way it was written.
            var json = SaveGameMechanics.CreateCompressor(config.SaveFileCompressionType).Decompress(saveFile.Data);
            var state = JsonUtility.FromJson<PersistGameState>(json);
            if (config == _gameConfig)
            {
                return state;
            }

            Debug.Log("Carrying a save over from config version " + config.GameConfigVersion + " to " + _gameConfig.GameConfigVersion);
            // The old state is applied to a model of its own config and written out again, so the
            // result has the shape that model produces.
            var oldGame = new GameModel(config, null);
            oldGame.ApplyPersistedGameState(state);
            state = (PersistGameState)oldGame.ToPersistableObject();
            state.GameConfigVersion = _gameConfig.GameConfigVersion;
            return state;
        }
    }
}
