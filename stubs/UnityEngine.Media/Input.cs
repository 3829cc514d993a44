// Stand-in for Unity's Input class and KeyCode: the host hands in keys, the mouse button and the mouse position; a key or a button's press and release each show during the next frame only, and a button is held from its press to its release.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Backslash = 92,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, int> _keys = new Dictionary<KeyCode, int>();
        static readonly Dictionary<int, int> _buttons = new Dictionary<int, int>();
        static readonly Dictionary<int, int> _released = new Dictionary<int, int>();
        static readonly HashSet<int> _held = new HashSet<int>();
        static Vector3 _mousePosition;
        static int _touchCount;

        /// <summary>A PlayerLoop.Reset starts a fresh run with no input.</summary>
        static Input()
        {
            PlayerLoop.Resetting += () =>
            {
                _keys.Clear();
                _buttons.Clear();
                _released.Clear();
                _held.Clear();
                _mousePosition = Vector3.zero;
                _touchCount = 0;
            };
        }

        public static Vector3 mousePosition { get { return _mousePosition; } }
        public static int touchCount { get { return _touchCount; } }

        public static bool GetKeyDown(KeyCode key)
        {
            return _keys.TryGetValue(key, out var frame) && frame == Time.frameCount;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return _buttons.TryGetValue(button, out var frame) && frame == Time.frameCount;
        }

        public static bool GetMouseButton(int button)
        {
            return _held.Contains(button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return _released.TryGetValue(button, out var frame) && frame == Time.frameCount;
        }

        // The host's part (not Unity's API).

        /// <summary>The key is down during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            _keys[key] = Time.frameCount + 1;
        }

        /// <summary>Presses or releases a mouse button (0 the left one, or a finger), seen from the next frame.</summary>
        public static void SetMouseButton(int button, bool down)
        {
            if (down == _held.Contains(button)) return;
            (down ? _buttons : _released)[button] = Time.frameCount + 1;
            if (down) _held.Add(button);
            else _held.Remove(button);
        }

        public static void SetMousePosition(Vector3 position)
        {
            _mousePosition = position;
        }
    }
}
