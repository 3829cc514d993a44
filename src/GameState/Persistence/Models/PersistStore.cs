/*
 * Saved store state: one record per purchased product and the IDs of sold weapons.
 */
using System;

namespace GameState.Persistence.Models
{
    [Serializable]
    public class PersistStore : PersistableObjectBase
    {
        public PersistProduct[] Purchases;
        public string[] SoldWeapons;
    }
}
