using System;
using System.Collections.Generic;

/// <summary>
/// A dictionary to be filled in the inspector, read through its dictionary field.
/// </summary>
[Serializable]
public class SerializableDictionary<TKey, TValue>
{
    public Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();
}
