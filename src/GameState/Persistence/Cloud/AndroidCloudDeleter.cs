/*
 * Deletes a Google Play saved-game snapshot by filename and reports success through the callback
 * held by DeleterBase.
 */
using System;

namespace GameState.Persistence.Cloud
{
    public class AndroidCloudDeleter : DeleterBase
    {
        public AndroidCloudDeleter(string filename, Action<bool> callback)
            : base(filename, callback)
        {

        }

        public override void DeleteSaveGame()
        {
            // The handler is subscribed before the delete is requested and removes itself on the
            // first result, so each DeleteSaveGame call reports once.
            GooglePlaySavedGamesManager.ActionGameSaveRemoved += GooglePlaySavedGamesManager_ActionGameSaveRemoved;
            SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>.Instance.DeleteSpanshotByName(_filename);
        }

        private void GooglePlaySavedGamesManager_ActionGameSaveRemoved(GP_DeleteSnapshotResult result)
        {
            GooglePlaySavedGamesManager.ActionGameSaveRemoved -= GooglePlaySavedGamesManager_ActionGameSaveRemoved;

            this._callback(result.IsSucceeded);
        }
    }
}
