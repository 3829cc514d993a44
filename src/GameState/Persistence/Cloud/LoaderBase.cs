using System;
using System.Collections.Generic;
using System.IO;
using GameState.Persistence.Interfaces;
using GameState.Persistence.Models;
using UnityEngine;

namespace GameState.Persistence.Cloud
{
    /// <summary>
    /// Load runs DoLoad, which sets Result (and Output on success) before it calls back.
    /// </summary>
    public abstract class LoaderBase : ILoader
    {
        private readonly bool _showLog;

        protected LoaderBase(string filename, bool showLog)
        {
            this.Filename = filename;
            this._showLog = showLog;
        }

        public event EventHandler<ConflictEventArgs> MultipleSaveGameConflict;

        public string Filename { get; private set; }

        public LoaderOutput Output { get; protected set; }

        public DateTime? TimeLoaded { get; protected set; }

        public FileOperationResult Result { get; protected set; }

        public void Load(Action loadCompleteCallback)
        {
            this.DoLoad(loadCompleteCallback);
        }

        /// <summary>
        /// Only a cloud loader meets conflicts.
        /// </summary>
        public virtual void ResolveConflict(SaveGameMetadata keepCloudSave, List<SaveGameMetadata> conflictingCloudSaves)
        {
        }

        /// <summary>
        /// Copies the save file on this device, if there is one, to a timestamped file beside it
        /// before anything can overwrite it.
        /// </summary>
        public void BackupSaveFileLocally()
        {
            var path = Path.Combine(Application.persistentDataPath, this.Filename);
            if (File.Exists(path) == false)
            {
                return;
            }

            var backupPath = Path.Combine(Application.persistentDataPath,
                Path.GetFileNameWithoutExtension(this.Filename) + DateTime.Now.ToFileTimeUtc() + Path.GetExtension(this.Filename));
            File.Copy(path, backupPath);
            Debug.Log("Save file backed up to " + backupPath);
        }

        protected abstract void DoLoad(Action loadCompleteCallback);

        protected void Log(string message)
        {
            if (this._showLog)
            {
                Debug.Log(message);
            }
        }

        protected void ConflictEncountered(List<SaveGameMetadata> saveGames)
        {
            if (this.MultipleSaveGameConflict != null)
            {
                this.MultipleSaveGameConflict(this, new ConflictEventArgs { Saves = saveGames });
            }
        }
    }
}
