// Stands in for the Unity engine, which these machines lack: keys, mouse and touches. There is no
// input unless a caller (the start program, a test) sets some; what it sets is read from the next
// frame on, and the Down/Up questions compare that frame with the one before.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysNow = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();
        static readonly bool[] mouse = new bool[3];
        static bool[] mouseNow = new bool[3], mouseBefore = new bool[3];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> buttons = new HashSet<string>();
        static Touch[] touchesSet = new Touch[0];

        // ---- set by a caller

        public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }

        public static void SetMouseButton(int button, bool down) { mouse[button] = down; }

        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        public static void SetButton(string buttonName, bool down) { if (down) buttons.Add(buttonName); else buttons.Remove(buttonName); }

        public static void SetTouches(params Touch[] touches) { touchesSet = touches ?? new Touch[0]; }

        /// <summary>
        /// Unity only lets the game read this, but here a caller can set it.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        // EngineLoop, at the start of each frame
        internal static void NextFrame()
        {
            keysBefore = keysNow;
            keysNow = new HashSet<KeyCode>(keys);
            mouseBefore = mouseNow;
            mouseNow = (bool[])mouse.Clone();
            touches = (Touch[])touchesSet.Clone();
        }

        // ---- read by the game

        public static bool GetKey(KeyCode key) { return keysNow.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return keysNow.Contains(key) && !keysBefore.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return !keysNow.Contains(key) && keysBefore.Contains(key); }

        public static bool GetMouseButton(int button) { return mouseNow[button]; }

        public static bool GetMouseButtonDown(int button) { return mouseNow[button] && !mouseBefore[button]; }

        public static bool GetMouseButtonUp(int button) { return !mouseNow[button] && mouseBefore[button]; }

        /// <summary>
        /// An axis that was never set reads 0 in this stub, unlike Unity, which throws an
        /// ArgumentException for an axis name not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0f; }

        /// <summary>
        /// A button that was never set reads false in this stub, unlike Unity, which throws an
        /// ArgumentException for a button name not set up in its input settings.
        /// </summary>
        public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }

        public static Touch[] touches { get; private set; } = new Touch[0];

        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch(int index) { return touches[index]; }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Escape = 27,
        Space = 32,
        B = 98, F = 102, K = 107, L = 108, M = 109, N = 110, V = 118,
        KeypadMinus = 269,
        KeypadPlus = 270,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        PageUp = 280,
        PageDown = 281,
        F2 = 283,
        F3 = 284,
    }
}
