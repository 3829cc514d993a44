using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Scripting;

/// <summary>
/// Serializable so the default selection and the navigation action mapping can be set in the
/// inspector.
/// </summary>
[Serializable]
public class ControllerNavigation
{
    public Selectable _defaultSelection;
    private Selectable _selection;

    public InputManager.Action _horizontalNegative = InputManager.Action.Navigate_Left;
    public InputManager.Action _horizontalPositive = InputManager.Action.Navigate_Right;
    /// <summary>
    /// Vertical negative maps to Down and positive to Up.
    /// </summary>
    public InputManager.Action _verticalNegative = InputManager.Action.Navigate_Down;
    public InputManager.Action _verticalPositive = InputManager.Action.Navigate_Up;

    public Selectable Selection
    {
        get { return _selection; }
        set { _selection = value; }
    }

    public void Update() {
    }

    public void HighlightSelected()
    {
    }
}
