/*
 * Saved episode state on top of the shared structure fields, plus the current level's ID.
 */
using System;

namespace GameState.Persistence.Models
{
    [Serializable]
    public class PersistEpisode : PersistStructureBase
    {
        public bool ViewedUnlock;
        public bool ViewedCompleted;
        public bool IsPurchased;
        public string CurrentLevelID;
    }
}
