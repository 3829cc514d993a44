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
        static int _lastFrame;

        public static Vector3 mousePosition { get { Refresh(); return _mousePosition; } }
        public static int touchCount { get { Refresh(); return _touchCount; } }

        public static bool GetKeyDown(KeyCode key)
        {
            Refresh();
            return _keys.TryGetValue(key, out var frame) && frame == Time.frameCount;
        }

        public static bool GetMouseButtonDown(int button)
        {
            Refresh();
            return _buttons.TryGetValue(button, out var frame) && frame == Time.frameCount;
        }

        // The host's part (not Unity's API).

        /// <summary>The key is down during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            Refresh();
            _keys[key] = Time.frameCount + 1;
        }

        public static void SetMousePosition(Vector3 position)
        {
            Refresh();
            _mousePosition = position;
        }

        /// <summary>Time going back means a PlayerLoop.Reset: a fresh run starts with no input.</summary>
        static void Refresh()
        {
            if (Time.frameCount < _lastFrame)
            {
                _keys.Clear();
                _buttons.Clear();
                _mousePosition = Vector3.zero;
                _touchCount = 0;
            }
            _lastFrame = Time.frameCount;
        }
    }
}
