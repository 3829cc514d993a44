using UnityEngine;

/// <summary>
/// Something lying on a map tile. A fence stops whoever enters its tile; any other trap kills
/// whoever stops on it, at the end of the turn.
/// </summary>
public class TrapBehaviour : MonoBehaviour
{
    public bool IsFence;
    public bool IsTeleport;
    public bool HasCutscene;
    /// <summary>
    /// A teleporter whose far end is taken.
    /// </summary>
    public bool Blocked;
    public int LogicalGridX;
    public int LogicalGridY;
}
