/*
 * Saved state of one game event: whether it has fired.
 */
using System;

namespace GameState.Persistence.Models
{
    [Serializable]
    public class PersistGameEvent : PersistableObjectBase
    {
        public bool Fired;
    }
}
