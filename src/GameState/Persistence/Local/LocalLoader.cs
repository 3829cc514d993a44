/*
 * Loads the save from the device: DoLoad checks that the file exists, then reads and deserializes
 * it, sets Result (and Output and TimeLoaded on success), and calls the callback before returning.
 */
using System;
using System.IO;
using GameState.Persistence.Cloud;
using GameState.Persistence.Models;
using UnityEngine;

namespace GameState.Persistence.Local
{
    /// <summary>
    /// Reads the save file in Application.persistentDataPath, at once.
    /// </summary>
    public class LocalLoader : LoaderBase
    {
        public LocalLoader(string filename, bool showLog = false)
            : base(filename, showLog)
        {
        }

        protected override void DoLoad(Action loadCompleteCallback)
        {
            var path = Path.Combine(Application.persistentDataPath, this.Filename);
            if (File.Exists(path) == false)
            {
                this.Log("Local load, File Not Found: " + path);
                this.Result = FileOperationResult.FileNotFound;
            }
            else
            {
                try
                {
                    // A local save has no cloud identity, so its metadata is the fixed ID "local"
                    // with the file's last write time in local time.
                    var saveGameMetadata = new SaveGameMetadata()
                    {
                        ID = "local",
                        Info = string.Empty,
                        LastModifiedDate = File.GetLastWriteTime(path)
                    };
                    // A failure while reading or deserializing lands in the catch and sets Result
                    // to Error, leaving Output and TimeLoaded as they were.
                    var data = new GameDataDeserializer().DeserializeSaveGameData(File.ReadAllBytes(path));
                    this.Output = new LoaderOutput(saveGameMetadata, data);
                    this.Result = FileOperationResult.Success;
                    this.TimeLoaded = DateTime.Now;
                }
                catch (Exception e)
                {
                    this.Log("Local load failed: " + e.Message);
                    this.Result = FileOperationResult.Error;
                }
            }

            // The callback runs after each of the three outcomes (not found, success, error),
            // within this same call.
            loadCompleteCallback();
        }
    }
}
