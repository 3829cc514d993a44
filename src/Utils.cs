public static class Utils
{
    /// <summary>
    /// True while any actor moves or animates, or, unless ignoreQueue, while the map still holds
    /// calls waiting for everyone to stop.
    /// </summary>
    public static bool IsStuffMoving(bool ignoreQueue)
    {
        return MapBehaviour.Instance.AnyOneStillMoving(true) || (!ignoreQueue && !MapBehaviour.Instance.IsQueueEmpty());
    }
}
