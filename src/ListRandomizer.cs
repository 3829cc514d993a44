using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Picks random values from a list without repeating one until every value has been picked, then
/// starts over. Reset forgets what was picked.
/// </summary>
[Serializable]
public class ListRandomizer<T>
{
    private List<T> _picked = new List<T>();

    public void Reset()
    {
        _picked.Clear();
    }

    public T RandomValue(List<T> values)
    {
        List<T> left = values.Where(v => !_picked.Contains(v)).ToList();
        if (left.Count == 0)
        {
            _picked.Clear();
            left = new List<T>(values);
        }

        T value = left[UnityEngine.Random.Range(0, left.Count)];
        _picked.Add(value);
        return value;
    }
}
