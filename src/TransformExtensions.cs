/*
 * Casts a Transform to RectTransform; any other Transform throws InvalidCastException.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static RectTransform AsRectTrans(this Transform transform)
    {
        return (RectTransform)transform;
    }
}
