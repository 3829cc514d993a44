using Rewired;
using UnityEngine;

/// <summary>
/// The game's input, read from Rewired's first player: each Action is the Rewired action of the
/// same name, and each ActionSet is a Rewired map category.
/// </summary>
public class InputManager
{
    public enum Action
    {
        Confirm,
        Cancel,
        Navigate_Left,
        Navigate_Right,
        Navigate_Up,
        Navigate_Down,
        Navigate_TabLeft,
        Navigate_TabRight,
        CharacterSelect_ToggleMask,
        EpisodeSelect_LevelSelect,
        WeaponSelect_WeaponCrate,
        WeaponSelect_Equip,
        WeaponSelect_SelectForTrade,
        Gameplay_MoveLeft,
        Gameplay_MoveRight,
        Gameplay_MoveUp,
        Gameplay_MoveDown,
        Gameplay_Rewind,
        Gameplay_Restart,
        Gameplay_WeaponSelect,
        Gameplay_Pause,
        Gameplay_MotherHelp,
        Develop_FinishLevel
    }

    /// <summary>
    /// Each axis is read from two Rewired actions, e.g. Move_Horizontal and Move_Vertical.
    /// </summary>
    public enum Axis
    {
        Move
    }

    public enum ActionSet
    {
        Menus,
        Gameplay
    }

    public enum InputMode
    {
        Mouse,
        Keyboard,
        Controller
    }

    public static InputManager _instance = new InputManager();

    private Player Player
    {
        get { return ReInput.players.GetPlayer(0); }
    }

    public bool GetActionDown(Action action)
    {
        return Player.GetButtonDown(action.ToString());
    }

    public bool GetActionRepeating(Action action)
    {
        return Player.GetButtonRepeating(action.ToString());
    }

    public Vector2 GetAxis(Axis axis)
    {
        return Player.GetAxis2D(axis + "_Horizontal", axis + "_Vertical");
    }

    /// <summary>
    /// Follows the controller used last.
    /// </summary>
    public InputMode GetInputMode()
    {
        switch (ReInput.controllers.GetLastActiveControllerType())
        {
            case ControllerType.Joystick:
                return InputMode.Controller;
            case ControllerType.Keyboard:
                return InputMode.Keyboard;
            default:
                return InputMode.Mouse;
        }
    }

    public bool IsControllerActive()
    {
        return GetInputMode() == InputMode.Controller;
    }

    /// <summary>
    /// Keyboard and controller move through menus with buttons; the mouse points instead.
    /// </summary>
    public bool IsButtonNavigation()
    {
        return GetInputMode() != InputMode.Mouse;
    }

    /// <summary>
    /// Leaves only the given set's maps enabled, so the other set's actions read as not pressed.
    /// </summary>
    public void SetActionSet(ActionSet actionSet)
    {
        foreach (ActionSet set in System.Enum.GetValues(typeof(ActionSet)))
        {
            Player.controllers.maps.SetMapsEnabled(set == actionSet, set.ToString());
        }
    }
}
