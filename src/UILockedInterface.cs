using UnityEngine;

/// <summary>
/// What a lock display reads from the thing it shows: whether it is locked.
/// </summary>
public abstract class UILockedInterface : MonoBehaviour
{
    public virtual bool Locked
    {
        get { return false; }
    }
}
