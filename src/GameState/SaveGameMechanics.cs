/*
 * Builds the save file from the game model and hands it to a local or cloud saver: Save converts
 * the model to its persisted form, compresses that JSON as the GameConfig specifies, and wraps it
 * with the config version.
 */
using System;
using GameState.Persistence.Cloud;
using GameState.Persistence.Compressors;
using GameState.Persistence.Interfaces;
using GameState.Persistence.Local;
using GameState.Persistence.Models;
using UnityEngine;

namespace GameState
{
    /// <summary>
    /// Writes the game model to the save. Built to listen, it saves on every SaveGameTriggered:
    /// locally, and to the cloud too while cloud sync is on.
    /// </summary>
    public class SaveGameMechanics
    {
        public const string SaveFileName = "f13_save.sav";

        private readonly GameModel _gameModel;

        public SaveGameMechanics(GameModel gameModel, bool saveWhenTriggered)
        {
            _gameModel = gameModel;
            // Without saveWhenTriggered nothing is subscribed, and saves happen only through
            // explicit SaveLocally or SaveCloud calls.
            if (saveWhenTriggered)
            {
                _gameModel.SaveGameTriggered += GameModel_SaveGameTriggered;
            }
        }

        public static ICompressor CreateCompressor(CompressionType compressionType)
        {
            // Any type other than LzmaAndBase64, PlainText included, gets the pass-through
            // compressor, so reading a save must pick its compressor from the same type.
            return compressionType == CompressionType.LzmaAndBase64 ? (ICompressor)new LzmaAndBase64Compressor() : new PlainTextCompressor();
        }

        public void SaveLocally()
        {
            Save(new LocalSaver());
        }

        public void SaveCloud()
        {
            Save(new AndroidCloudSaver());
        }

        private void GameModel_SaveGameTriggered(object sender, EventArgs e)
        {
            SaveLocally();
            // The local save always runs first; the cloud save depends on the setting's value at
            // each trigger.
            if (GameStateBehaviour.Instance.Settings.CloudSyncOn.Value)
            {
                SaveCloud();
            }
        }

        private void Save(ISaver saver)
        {
            // The cast requires the model's persisted form to be a PersistGameState.
            var state = (PersistGameState)_gameModel.ToPersistableObject();
            var compressor = CreateCompressor(_gameModel.GameConfig.SaveFileCompressionType);
            var saveFile = new VersionedSaveFile
            {
                GameConfigVersion = state.GameConfigVersion,
                Data = compressor.Compress(JsonUtility.ToJson(state))
            };

            // Every save uses the same file name; whether writing finishes before this returns
            // depends on the saver, as LocalSaver writes at once.
            saver.Save(SaveFileName, saveFile, _gameModel.TotalSecondsPlayed);
        }
    }
}
