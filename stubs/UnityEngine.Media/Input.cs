// Stand-in for Unity's Input class and KeyCode: the host hands in keys, mouse presses, the mouse position and touches; a press is down during the next frame only.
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
        static Vector3 _mousePosition;
        static int _touchCount;

        /// <summary>A PlayerLoop.Reset starts a fresh run with no input.</summary>
        static Input()
        {
            PlayerLoop.Resetting += () =>
            {
                _keys.Clear();
                _buttons.Clear();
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

        // The host's part (not Unity's API).

        /// <summary>The key is down during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            _keys[key] = Time.frameCount + 1;
        }

        public static void SetMousePosition(Vector3 position)
        {
            _mousePosition = position;
        }
    }
}
