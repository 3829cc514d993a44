/*
 * Saved state of one character, written as its public fields: lock and purchase flags, body count
 * and viewed flags.
 */
using System;

namespace GameState.Persistence.Models
{
    [Serializable]
    public class PersistCharacter : PersistableObjectBase
    {
        public bool Locked;
        public bool IsPurchased;
        public bool HasEverBeenPurchased;
        public int BodyCount;
        public bool ViewedUnlock;
        public bool IsMaskless;
    }
}
