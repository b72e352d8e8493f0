// Stand-in for UnityEngine.Input, Touch, KeyCode: state the host or tests set; "down"/"up" hold for the frame after a change.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum TouchType { Direct, Indirect, Stylus }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
        public TouchType type { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressNext = new HashSet<KeyCode>(), releaseNext = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touches_ = new Touch[0];
        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static bool touchSupported => true;
        public static Vector3 acceleration { get; set; }
        public static string inputString { get; set; } = "";

        public static Touch[] touches { get => Current().ToArray(); set => touches_ = value ?? new Touch[0]; }
        public static int touchCount => Current().Length;
        public static Touch GetTouch(int index) => Current()[index];
        static Vector3 lastMouse;
        // A finger as the device gives it: with no touches set, the left button held (or just lifted) is touch 0 at the mouse.
        static Touch[] Current() => touches_.Length > 0 || !(held.Contains(KeyCode.Mouse0) || up.Contains(KeyCode.Mouse0)) ? touches_ : new[] { new Touch
        {
            position = mousePosition, rawPosition = mousePosition, deltaPosition = mousePosition - lastMouse, tapCount = 1,
            phase = down.Contains(KeyCode.Mouse0) ? TouchPhase.Began : up.Contains(KeyCode.Mouse0) ? TouchPhase.Ended : mousePosition != lastMouse ? TouchPhase.Moved : TouchPhase.Stationary
        } };

        // Host/tests: press or release a key or mouse button; it counts from the next frame.
        public static void Press(KeyCode key) => pressNext.Add(key);
        public static void Release(KeyCode key) => releaseNext.Add(key);
        public static void SetAxis(string name, float value) => axes[name] = value;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        /// <summary>
        /// Unknown key names give false here, unlike Unity, which throws ArgumentException. Unity
        /// names with a space, such as "left shift", never parse here, so they also read false.
        /// </summary>
        public static bool GetKey(string name) => System.Enum.TryParse(name, true, out KeyCode k) && GetKey(k);
        public static bool GetKeyDown(string name) => System.Enum.TryParse(name, true, out KeyCode k) && GetKeyDown(k);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => down.Count > 0;
        /// <summary>
        /// An axis that was never set reads 0 here, unlike Unity, which throws ArgumentException
        /// for an axis missing from the input settings.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
        public static float GetAxisRaw(string name) => GetAxis(name);
        public static bool GetButton(string name) => GetAxis(name) != 0;

        internal static void BeginFrame()
        {
            foreach (var k in pressNext) if (held.Add(k)) down.Add(k);
            foreach (var k in releaseNext) if (held.Remove(k)) up.Add(k);
            pressNext.Clear(); releaseNext.Clear();
        }
        internal static void EndFrame() { down.Clear(); up.Clear(); lastMouse = mousePosition; }
        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); pressNext.Clear(); releaseNext.Clear(); axes.Clear();
            touches_ = new Touch[0]; mousePosition = Vector3.zero;
        }
    }
}
