using System;

namespace GameState.Persistence.Models
{
    /// <summary>
    /// The saved form of a model: the model's ID and the state it cannot rebuild from its config.
    /// </summary>
    [Serializable]
    public abstract class PersistableObjectBase
    {
        public string ID;
    }
}
