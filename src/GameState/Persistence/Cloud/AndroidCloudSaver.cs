/*
 * Writes a save to Google Play saved games as a new snapshot, with the data encoded as UTF-8 and
 * labelled with the device's name. DoSave subscribes to the save-result and conflict events;
 * whichever fires first unsubscribes both and reports success or failure to SaverBase. A conflict
 * is settled at once by keeping the snapshot with the newer modification time.
 */
using UnityEngine;
using SA.Common.Pattern;
using System.Text;
using System;

namespace GameState.Persistence.Cloud
{
    public class AndroidCloudSaver : SaverBase
    {
        public AndroidCloudSaver() : base()
        {
        }

        protected override void DoSave(string filename, string data, int totalPlaySeconds)
        {
            GooglePlaySavedGamesManager.ActionGameSaveResult += OnGooglePlaySavedGamesManager_ActionGameSaveResult;
            GooglePlaySavedGamesManager.ActionConflict += GooglePlaySavedGamesManager_ActionConflict;

            var byteArray = Encoding.UTF8.GetBytes(data);

            // The subscriptions made above are undone before failing, so no handler stays attached
            // after this early exit.
            if (GameState.CloudServices.GooglePlayServicesManager.Instance.IsConnected == false)
            {
                Debug.Log("Google Play: Not connected, could not cloud save");
                this.UnsubscribeFromGooglePlaySaveEvents();
                this.SaveFailed();
                return;
            }

            Debug.Log("Android CLOUD SAVE: starting save...");

            var description = this.GetDescription();
            // A blank 100 by 100 texture serves as the cover image and is destroyed once it has
            // been passed to CreateNewSnapshot.
            var cover = new Texture2D(100, 100);

            Singleton<GooglePlaySavedGamesManager>.Instance.CreateNewSnapshot(filename, description, cover, byteArray, totalPlaySeconds);
            UnityEngine.Object.Destroy(cover);
        }

        private void OnGooglePlaySavedGamesManager_ActionGameSaveResult(GP_SpanshotLoadResult result)
        {
            this.UnsubscribeFromGooglePlaySaveEvents();

            if (result.IsSucceeded)
            {
                Debug.Log("Android CLOUD SAVE: Saved successfully");
                this.SaveSucceeded();
            }
            else
            {
                Debug.Log("Android CLOUD SAVE: Failed to save");
                Debug.Log("Android CLOUD SAVE: " + SA_StatusBar.text);

                this.SaveFailed();
            }
        }

        private void GooglePlaySavedGamesManager_ActionConflict(GP_SnapshotConflict conflict)
        {
            this.UnsubscribeFromGooglePlaySaveEvents();

            Debug.Log("Android CLOUD SAVE: Resolving conflict");
            GooglePlaySavedGamesManager.ActionConflict -= GooglePlaySavedGamesManager_ActionConflict;

            // Ties go to ConflictingSnapshot: for example, timestamps of 5000 and 5000 pick
            // ConflictingSnapshot, while 6000 against 5000 picks Snapshot.
            var snapshotToResolveWith = conflict.Snapshot.meta.LastModifiedTimestamp > conflict.ConflictingSnapshot.meta.LastModifiedTimestamp ?
                conflict.Snapshot : conflict.ConflictingSnapshot;

            // The resolved snapshot is what the cloud keeps, which ends the save.
            conflict.Resolve(snapshotToResolveWith);
            this.SaveSucceeded();
        }

        private void UnsubscribeFromGooglePlaySaveEvents()
        {
            GooglePlaySavedGamesManager.ActionGameSaveResult -= OnGooglePlaySavedGamesManager_ActionGameSaveResult;
            GooglePlaySavedGamesManager.ActionConflict -= GooglePlaySavedGamesManager_ActionConflict;
        }

        private string GetDescription()
        {
            var name = SystemInfo.deviceName;
            // Accepts a name that is non-empty, not n/a and not wrapped in angle brackets such as
            // <unknown>. The device name is tried first, then the device model, then the fixed
            // text Android.
            Func<string, bool> checkName = (d) => !string.IsNullOrEmpty(d) && d != "n/a" && !d.StartsWith("<") && !d.EndsWith(">");
            if (checkName(name))
            {
                return name;
            }

            name = SystemInfo.deviceModel;
            if (checkName(name))
            {
                return name;
            }

            return "Android";
        }
    }
}
