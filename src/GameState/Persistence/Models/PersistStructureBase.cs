/*
 * Shared saved fields for series, episodes and levels: lock, started and completed flags with
 * their start and completion dates.
 */
using System;

namespace GameState.Persistence.Models
{
    [Serializable]
    public abstract class PersistStructureBase : PersistableObjectBase
    {
        public bool Locked;
        public bool Started;
        public bool Completed;
        public SerializableDateTime StartDate;
        public SerializableDateTime CompleteDate;
    }
}
