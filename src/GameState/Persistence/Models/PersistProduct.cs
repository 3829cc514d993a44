/*
 * Saved purchase record: how many times the product was provisioned.
 */
using System;

namespace GameState.Persistence.Models
{
    [Serializable]
    public class PersistProduct : PersistableObjectBase
    {
        public int QuantityProvisioned;
    }
}
