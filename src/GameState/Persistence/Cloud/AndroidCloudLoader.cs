/*
 * Loads a save from Google Play saved games through a chain of events: DoLoad requests the list of
 * saves, the list handler finds the save titled Filename and loads it, and the load handler
 * deserializes its bytes into the output. If Google Play reports a conflict instead, the conflict
 * handler stores it and passes metadata for both versions to ConflictEncountered; the caller then
 * picks one through ResolveConflict, which resolves the conflict and sets the output. Every
 * outcome except a pending conflict calls the stored callback at once, and each handler removes
 * itself from the static events it no longer needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameState.CloudServices;
using GameState.Persistence.Cloud;
using GameState.Persistence.Models;
using SA.Common.Pattern;

namespace GameState.Persistence.Cloud
{
    public class AndroidCloudLoader : CloudLoaderBase
    {
        private GP_SnapshotConflict _conflict;

        /// <summary>
        /// IDs given to the two versions of a conflict, so ResolveConflict can tell which one the
        /// caller chose.
        /// </summary>
        private const string _mainSnapshotID = "Main";
        private const string _conflictingSnapshotID = "Conflicting";

        public AndroidCloudLoader(string filename, bool showLog = false)
            : base(filename, showLog)
        {
        }

        public override void ResolveConflict(SaveGameMetadata keepCloudSave, List<SaveGameMetadata> conflictingCloudSaves)
        {
            if (keepCloudSave == null)
            {
                throw new System.ArgumentNullException("Cloud save to keep is null");
            }

            // Needs a conflict already stored by the conflict handler. Any ID other than Main
            // picks the conflicting snapshot.
            var snapshotToResolve = keepCloudSave.ID == _mainSnapshotID ? _conflict.Snapshot : _conflict.ConflictingSnapshot;
            _conflict.Resolve(snapshotToResolve);

            // set the output to the resolved snapshot
            this.SetOutput(keepCloudSave, snapshotToResolve.bytes);

            this._loadCompleteCallback();
        }

        /// <summary>
        /// The callback is stored early because every later branch, including the event handlers
        /// and ResolveConflict, calls it through the field.
        /// </summary>
        protected override void DoLoad(Action loadCompleteCallback)
        {
            if (loadCompleteCallback == null)
            {
                throw new ArgumentNullException("Load complete callback is null");
            }

            this.Log("Google Play fetching list");
            this._loadCompleteCallback = loadCompleteCallback;

            // When Google Play is not connected, the callback runs straight away and no events are
            // subscribed.
            if (GooglePlayServicesManager.Instance.IsConnected == false)
            {
                this.Log("Google Play: Not connected, could not cloud load");
                this._loadCompleteCallback();
                return;
            }

            GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += OnGooglePlaySavedGamesManager_ActionAvailableGameSavesLoaded;
            try
            {
                Singleton<GooglePlaySavedGamesManager>.Instance.LoadAvailableSavedGames();
            }
            catch (Exception e)
            {
                this.Log("Exception caught in LoadAvailableSavedGames, ex: " + e.Message);
                this._loadCompleteCallback();
            }
        }


        private void OnGooglePlaySavedGamesManager_ActionAvailableGameSavesLoaded(GooglePlayResult result)
        {
            GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= OnGooglePlaySavedGamesManager_ActionAvailableGameSavesLoaded;

            this.Log("Google Play fetch list complete, result: " + result.IsSucceeded);

            if (result.IsSucceeded)
            {
                GooglePlaySavedGamesManager.ActionConflict += OnGooglePlaySavedGamesManager_ActionConflict;

                this.Log("Google Play cloud load, using filename: " + this.Filename);

                // Matches on Title; SingleOrDefault returns null when nothing matches and throws
                // InvalidOperationException if more than one save has that title.
                var targetSave = Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves.SingleOrDefault(sg => sg.Title == this.Filename);
                if (targetSave == null)
                {
                    this.Log("Google Play cloud load, File Not Found");
                    // No snapshot will load, so the conflict subscription made above is removed
                    // again.
                    GooglePlaySavedGamesManager.ActionConflict -= OnGooglePlaySavedGamesManager_ActionConflict;
                    this.Result = FileOperationResult.FileNotFound;
                    this._loadCompleteCallback();
                    return;
                }

                this.Log("Google Play cloud load, loading snapshot");
                GooglePlaySavedGamesManager.ActionGameSaveLoaded += OnGooglePlaySavedGamesManager_ActionGameSaveLoaded;
                Singleton<GooglePlaySavedGamesManager>.Instance.LoadSpanshotByName(targetSave.Title);
            }
            else
            {
                this.Result = FileOperationResult.FileNotFound;
                this._loadCompleteCallback();
            }
        }

        private void OnGooglePlaySavedGamesManager_ActionGameSaveLoaded(GP_SpanshotLoadResult result)
        {
            // Both handlers are removed so that neither fires again for this loader.
            GooglePlaySavedGamesManager.ActionGameSaveLoaded -= OnGooglePlaySavedGamesManager_ActionGameSaveLoaded;
            GooglePlaySavedGamesManager.ActionConflict -= OnGooglePlaySavedGamesManager_ActionConflict;

            this.Log("Google Play cloud load, finished loading snapshot, result: " + result.IsSucceeded);

            if (result.IsSucceeded)
            {
                // A normal load has no rival version, so its metadata gets the fixed ID cloud.
                SaveGameMetadata saveGameMetadata = this.MapSnapshotToMetadata(result.Snapshot, "cloud");
                this.SetOutput(saveGameMetadata, result.Snapshot.bytes);
            }
            else
            {
                this.Log("Google Play cloud load failed, proceeding with FileNotFound");
                this.Result = FileOperationResult.FileNotFound;
            }

            this.Log("Google Play cloud load, finished cloud load");
            this._loadCompleteCallback();
        }

        private void OnGooglePlaySavedGamesManager_ActionConflict(GP_SnapshotConflict conflict)
        {
            this.Log("Google Play action conflict");
            GooglePlaySavedGamesManager.ActionConflict -= OnGooglePlaySavedGamesManager_ActionConflict;
            // The load event is dropped as well: the load now completes only through
            // ResolveConflict.
            GooglePlaySavedGamesManager.ActionGameSaveLoaded -= OnGooglePlaySavedGamesManager_ActionGameSaveLoaded;

            // save this conflict to resolve later
            this._conflict = conflict;

            // log metadata for the main and conflicting snapshots
            var saveGames = new List<SaveGameMetadata>()
            {
                this.MapSnapshotToMetadata(conflict.Snapshot, _mainSnapshotID),
                this.MapSnapshotToMetadata(conflict.ConflictingSnapshot, _conflictingSnapshotID),
            };


            this.ConflictEncountered(saveGames);
        }

        /// <summary>
        /// The timestamp is read as milliseconds since the Unix epoch in UTC; for example, 86400000
        /// maps to 1970-01-02 00:00 UTC before conversion to local time.
        /// </summary>
        private SaveGameMetadata MapSnapshotToMetadata(GP_Snapshot snapshot, string id)
        {
            DateTime startDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var modifiedDatestamp = startDate.AddMilliseconds(snapshot.meta.LastModifiedTimestamp);

            // convert time from GMT to device time zone
            var timeZone = System.TimeZone.CurrentTimeZone;
            // Uses the offset at the save's own time, so a daylight-saving change between is kept.
            modifiedDatestamp = timeZone.ToLocalTime(modifiedDatestamp);

            var info = snapshot.meta.Description;

            return new SaveGameMetadata()
            {
                ID = id,
                Info = info,
                LastModifiedDate = modifiedDatestamp
            };
        }
    }
}
