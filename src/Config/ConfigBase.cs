using UnityEngine;

namespace Config
{
    /// <summary>
    /// Shared fields of every designer asset: its ID, the key of its name in the text tables, whether
    /// it starts locked, and its price.
    /// </summary>
    public abstract class ConfigBase : ScriptableObject
    {
        public string InternalID;
        public string Name_BabelID;
        public bool Locked;
        public int Price;
    }
}
