/*
 * Saved state of one level on top of the shared structure fields: progress state, play, win and
 * fail counts, timings, last play date and events.
 */
using System;

namespace GameState.Persistence.Models
{
    [Serializable]
    public class PersistLevel : PersistStructureBase
    {
        public GameState.Models.LevelProgressState ProgressState;
        public int NumTimesPlayed;
        public int NumTimesWon;
        public int NumTimesFailed;
        public int SolveTime;
        public int TotalSecondsPlayed;
        public SerializableDateTime LastPlayDate;
        public PersistGameEvent[] GameEvents;
    }
}
