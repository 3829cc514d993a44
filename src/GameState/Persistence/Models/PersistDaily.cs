/*
 * Saved daily progress: win streak, last win with its time zone offset, and the current daily
 * level.
 */
using System;

namespace GameState.Persistence.Models
{
    [Serializable]
    public class PersistDaily : PersistableObjectBase
    {
        public int StreakCounter;
        public bool EverWon;
        public SerializableDateTime LastWin;
        public int LastWinTimeZoneOffset;
        public PersistLevel CurrentDailyLevel;
    }
}
