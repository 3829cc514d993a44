/*
 * Event data holding both the local and the cloud save, for choosing between them.
 */
using System;

namespace GameState.Persistence.Models
{
    public class LocalVsCloudEventArgs : EventArgs
    {
        public SavedGame LocalSavedGame;
        public SavedGame CloudSavedGame;
    }
}
