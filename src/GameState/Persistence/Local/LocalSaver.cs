/*
 * Writes the save text to a file in the persistent data folder, raising SaveFail on an IOException
 * and SaveSuccess otherwise.
 */
using System;
using System.IO;
using GameState.Persistence.Cloud;
using UnityEngine;

namespace GameState.Persistence.Local
{
    /// <summary>
    /// Writes the save file in Application.persistentDataPath, at once.
    /// </summary>
    public class LocalSaver : SaverBase
    {
        protected override void DoSave(string filename, string data, int totalPlaySeconds)
        {
            try
            {
                // WriteAllText replaces any existing file; exception types other than IOException
                // propagate and raise neither event.
                File.WriteAllText(Path.Combine(Application.persistentDataPath, filename), data);
                Debug.Log("LOCAL SAVE: Saved " + filename);
            }
            catch (IOException e)
            {
                Debug.Log("LOCAL SAVE: Failed to save: " + e.Message);
                this.SaveFailed();
                // Returning here skips SaveSucceeded, so a caught failure raises only SaveFail.
                return;
            }

            this.SaveSucceeded();
        }
    }
}
