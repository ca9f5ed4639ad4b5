// Stand-in for the Unity engine's Input: mouse, keys and touches as the start feeds them (SetMouse, PressKey,
// ReleaseKey, SetScroll, SetTouches); "Down"/"Up" queries are true during the frame that follows the change.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public float radius { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> s_DownFrame = new Dictionary<KeyCode, int>();
        static readonly Dictionary<KeyCode, int> s_UpFrame = new Dictionary<KeyCode, int>();
        static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta { get; private set; }
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static bool anyKeyDown
        {
            get { foreach (var f in s_DownFrame.Values) if (f == Time.frameCount) return true; return false; }
        }
        public static int touchCount => s_Touches.Length;
        public static Touch[] touches => (Touch[])s_Touches.Clone();

        public static Touch GetTouch(int index) => s_Touches[index];
        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_DownFrame.TryGetValue(key, out var f) && f == Time.frameCount;
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => s_UpFrame.TryGetValue(KeyCode.Mouse0 + button, out var f) && f == Time.frameCount;

        // --- fed by the start: a change takes effect in the next frame ---
        /// <summary>Stand-in: presses a key (or a mouse button: KeyCode.Mouse0 + button).</summary>
        public static void PressKey(KeyCode key)
        {
            if (s_Held.Add(key)) s_DownFrame[key] = Time.frameCount + 1;
        }
        /// <summary>Stand-in: releases a key or mouse button.</summary>
        public static void ReleaseKey(KeyCode key)
        {
            if (s_Held.Remove(key)) s_UpFrame[key] = Time.frameCount + 1;
        }
        /// <summary>Stand-in: moves the mouse (screen pixels) and, when down is given, presses or releases the button.</summary>
        public static void SetMouse(Vector3 position, int button = 0, bool? down = null)
        {
            mousePosition = position;
            if (down == true) PressKey(KeyCode.Mouse0 + button);
            else if (down == false) ReleaseKey(KeyCode.Mouse0 + button);
        }
        /// <summary>Stand-in: the scroll of the next frames.</summary>
        public static void SetScroll(Vector2 delta) => mouseScrollDelta = delta;
        /// <summary>Stand-in: the touches of the next frames.</summary>
        public static void SetTouches(params Touch[] touches) => s_Touches = touches ?? new Touch[0];
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        RightCommand = 309, LeftCommand = 310, AltGr = 313,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }
}
