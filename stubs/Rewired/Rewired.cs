// Stand-in for the Rewired input plug-in: one player whose buttons and axes come from the host through
// Rewired.HostInput (an action pressed for one frame, an axis value held until changed), controllers that
// the host can switch, connect and disconnect, and map categories that can be switched off.
using System;
using System.Collections.Generic;
using StandIns;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType
    {
        Keyboard = 0,
        Mouse = 1,
        Joystick = 2,
        Custom = 20
    }

    public class Controller
    {
        internal Controller(int id, string name, ControllerType type)
        {
            this.id = id;
            this.name = name;
            this.type = type;
        }

        public int id { get; }
        public string name { get; }
        public ControllerType type { get; }
        public bool isConnected { get; internal set; } = true;
    }

    public class ControllerStatusChangedEventArgs : EventArgs
    {
        internal ControllerStatusChangedEventArgs(Controller controller)
        {
            name = controller.name;
            controllerId = controller.id;
            controllerType = controller.type;
        }

        public string name { get; }
        public int controllerId { get; }
        public ControllerType controllerType { get; }
    }

    public class Player
    {
        internal Player(int id, string name)
        {
            this.id = id;
            this.name = name;
            controllers = new ControllerHelper();
        }

        public int id { get; }
        public string name { get; }
        public ControllerHelper controllers { get; }

        public bool GetButtonDown(string actionName) { return Enabled(actionName) && HostInput.Down(actionName); }
        public bool GetButton(string actionName) { return Enabled(actionName) && (HostInput.Down(actionName) || HostInput.Axis(actionName) != 0f); }
        public bool GetButtonUp(string actionName) { return Enabled(actionName) && HostInput.Up(actionName); }
        /// <summary>True on the press's frame; a one-frame press repeats no further.</summary>
        public bool GetButtonRepeating(string actionName) { return GetButtonDown(actionName); }
        public float GetAxis(string actionName) { return Enabled(actionName) ? HostInput.Axis(actionName) : 0f; }
        public Vector2 GetAxis2D(string xAxisActionName, string yAxisActionName) { return new Vector2(GetAxis(xAxisActionName), GetAxis(yAxisActionName)); }

        bool Enabled(string actionName)
        {
            string category;
            return !HostInput.ActionCategories.TryGetValue(actionName, out category) || !controllers.maps.Disabled.Contains(category);
        }

        public class ControllerHelper
        {
            internal ControllerHelper()
            {
                maps = new MapHelper();
            }

            public MapHelper maps { get; }
            public int joystickCount { get { return HostInput.Joystick.isConnected ? 1 : 0; } }
            public Controller GetLastActiveController() { return ReInput.controllers.GetLastActiveController(); }

            public class MapHelper
            {
                internal readonly HashSet<string> Disabled = new HashSet<string>();

                /// <summary>Switches the maps of a category on or off; an action's category comes from HostInput.ActionCategories.</summary>
                public void SetMapsEnabled(bool state, string categoryName)
                {
                    if (state) Disabled.Remove(categoryName);
                    else Disabled.Add(categoryName);
                }

            }
        }
    }

    public static class ReInput
    {
        static Player _player;

        public static bool isReady { get { return true; } }
        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

        internal static Player ThePlayer { get { return _player ?? (_player = new Player(0, "Player0")); } }

        internal static void Forget() { _player = null; }

        internal static void RaiseConnected(Controller c) { ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(c)); }
        internal static void RaisePreDisconnect(Controller c) { ControllerPreDisconnectEvent?.Invoke(new ControllerStatusChangedEventArgs(c)); }
        internal static void RaiseDisconnected(Controller c) { ControllerDisconnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(c)); }

        public sealed class PlayerHelper
        {
            public Player GetPlayer(int playerId) { HostInput.Touch(); return playerId == 0 ? ThePlayer : null; }
            public Player GetPlayer(string name) { HostInput.Touch(); return name == ThePlayer.name ? ThePlayer : null; }
        }

        public sealed class ControllerHelper
        {
            public int joystickCount { get { return HostInput.Joystick.isConnected ? 1 : 0; } }
            public Controller GetLastActiveController() { return HostInput.LastActive; }
            public ControllerType GetLastActiveControllerType() { return HostInput.LastActive.type; }
        }
    }

    /// <summary>
    /// Host side (not Rewired's API): the example and the tests hand in input here. Press marks an action for
    /// the next frame only (GetButtonDown is true in exactly that frame, GetButtonUp in the one after);
    /// SetAxis holds an axis value until it is changed.
    /// </summary>
    public static class HostInput
    {
        static readonly HashSet<string> Pending = new HashSet<string>();
        static HashSet<string> _down = new HashSet<string>();
        static HashSet<string> _up = new HashSet<string>();
        static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        static readonly FrameHook Hook = new FrameHook(NextFrame, Forget);
        static Controller _lastActive;

        internal static readonly Controller Keyboard = new Controller(0, "Keyboard", ControllerType.Keyboard);
        internal static readonly Controller Mouse = new Controller(0, "Mouse", ControllerType.Mouse);
        internal static readonly Controller Joystick = new Controller(0, "Gamepad", ControllerType.Joystick) { isConnected = false };

        /// <summary>The map category of each action named here (action name to category), for SetMapsEnabled.</summary>
        public static readonly Dictionary<string, string> ActionCategories = new Dictionary<string, string>();

        internal static Controller LastActive { get { Touch(); return _lastActive ?? Mouse; } }

        /// <summary>Presses an action for the next frame, on the gamepad if it is the last active controller, else on the keyboard.</summary>
        public static void Press(string actionName)
        {
            Touch();
            Pending.Add(actionName);
            if (LastActive != Joystick) _lastActive = Keyboard;
        }

        public static void SetAxis(string actionName, float value)
        {
            Touch();
            Axes[actionName] = value;
        }

        /// <summary>Makes the keyboard, the mouse or the gamepad the last active controller (the gamepad connects first).</summary>
        public static void UseController(ControllerType type)
        {
            Touch();
            if (type == ControllerType.Joystick && !Joystick.isConnected) ConnectJoystick();
            _lastActive = type == ControllerType.Joystick ? Joystick : type == ControllerType.Keyboard ? Keyboard : Mouse;
        }

        public static void ConnectJoystick()
        {
            Touch();
            if (Joystick.isConnected) return;
            Joystick.isConnected = true;
            ReInput.RaiseConnected(Joystick);
        }

        public static void DisconnectJoystick()
        {
            Touch();
            if (!Joystick.isConnected) return;
            ReInput.RaisePreDisconnect(Joystick);
            Joystick.isConnected = false;
            if (_lastActive == Joystick) _lastActive = null;
            ReInput.RaiseDisconnected(Joystick);
        }

        internal static bool Down(string actionName) { Touch(); return _down.Contains(actionName); }
        internal static bool Up(string actionName) { Touch(); return _up.Contains(actionName); }

        internal static float Axis(string actionName)
        {
            Touch();
            float value;
            return Axes.TryGetValue(actionName, out value) ? value : 0f;
        }

        /// <summary>Keeps the frame hook registered (again after a PlayerLoop.Reset, which drops all input).</summary>
        internal static void Touch() { Hook.Ensure(); }

        static void NextFrame()
        {
            _up = _down;
            _down = new HashSet<string>(Pending);
            Pending.Clear();
        }

        static void Forget()
        {
            Pending.Clear();
            _down.Clear();
            _up.Clear();
            Axes.Clear();
            _lastActive = null;
            Joystick.isConnected = false;
            ReInput.Forget();
        }
    }
}
