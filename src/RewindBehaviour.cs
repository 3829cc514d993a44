using UnityEngine;

/// <summary>
/// The undo control: one press steps the map back one turn, once everyone has stopped.
/// </summary>
public class RewindBehaviour : MonoBehaviour
{
    public static RewindBehaviour Instance;

    /// <summary>
    /// True from the press until the map has stepped back.
    /// </summary>
    public bool RewindPressed
    {
        get { return MapBehaviour.Instance.IsUndoing; }
    }

    private void Awake()
    {
        Instance = this;
    }

    public void OnUndoDown()
    {
        MapBehaviour.Instance.Undo();
    }
}
