/*
 * Base for save writers: Save serializes the versioned save file to JSON with JsonUtility and
 * hands the text to the subclass's DoSave, which reports its outcome by calling SaveSucceeded or
 * SaveFailed.
 */
using System;
using GameState.Persistence.Interfaces;
using GameState.Persistence.Models;
using UnityEngine;

namespace GameState.Persistence.Cloud
{
    /// <summary>
    /// Save writes the save file as JSON through DoSave, which ends in SaveSucceeded or SaveFailed.
    /// </summary>
    public abstract class SaverBase : ISaver
    {
        public event EventHandler SaveSuccess;
        public event EventHandler SaveFail;

        public void Save(string filename, VersionedSaveFile versionedSaveFile, int totalPlaySeconds)
        {
            this.DoSave(filename, JsonUtility.ToJson(versionedSaveFile), totalPlaySeconds);
        }

        /// <summary>
        /// totalPlaySeconds is passed through unchanged; LocalSaver ignores it.
        /// </summary>
        protected abstract void DoSave(string filename, string data, int totalPlaySeconds);

        protected void SaveSucceeded()
        {
            // The null check skips raising when no handler is attached.
            if (this.SaveSuccess != null)
            {
                this.SaveSuccess(this, EventArgs.Empty);
            }
        }

        protected void SaveFailed()
        {
            if (this.SaveFail != null)
            {
                this.SaveFail(this, EventArgs.Empty);
            }
        }
    }
}
