/*
 * Saved state of one weapon: lock flag, quantity and times equipped.
 */
using System;

namespace GameState.Persistence.Models
{
    [Serializable]
    public class PersistWeapon : PersistableObjectBase
    {
        public bool Locked;
        public int Quantity;
        public int NumTimesEquipped;
    }
}
