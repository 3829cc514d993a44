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

    /// <summary>
    /// While buttons navigate, each navigation action moves the selection to its Selectable's neighbour
    /// that way, and the selection is kept highlighted.
    /// </summary>
    public void Update() {
        if (!InputManager._instance.IsButtonNavigation()) return;
        HighlightSelected();
        InputManager input = InputManager._instance;
        Selectable next = input.GetActionRepeating(_horizontalNegative) ? _selection.FindSelectableOnLeft()
            : input.GetActionRepeating(_horizontalPositive) ? _selection.FindSelectableOnRight()
            : input.GetActionRepeating(_verticalNegative) ? _selection.FindSelectableOnDown()
            : input.GetActionRepeating(_verticalPositive) ? _selection.FindSelectableOnUp() : null;
        if (next != null) { _selection = next; HighlightSelected(); }
    }

    /// <summary>
    /// Selects the selection, or the default one when there is none yet, in the EventSystem.
    /// </summary>
    public void HighlightSelected()
    {
        if (_selection == null) _selection = _defaultSelection;
        if (_selection != null) _selection.Select();
    }
}
