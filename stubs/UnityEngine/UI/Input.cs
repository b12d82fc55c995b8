// Stands in for UnityEngine.Input (axes, buttons, keys, mouse, touches) with Touch, TouchPhase and KeyCode: a small working
// replacement whose state is set by the host's commands. Down/up edges and one-frame touches last until the end of the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<string> buttons = new HashSet<string>(), buttonsDown = new HashSet<string>(), buttonsUp = new HashSet<string>();
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>(), taps = new HashSet<KeyCode>();
        private static readonly List<UnityEngine.Touch> touches = new List<UnityEngine.Touch>();
        private static Vector3 mouse;

        // The keys that drive the default input manager buttons ("Fire1" is also mouse button 0).
        private static KeyCode[] KeysOf(string button)
        {
            switch (button)
            {
                case "Fire1": return new[] { KeyCode.Mouse0, KeyCode.LeftControl };
                case "Fire2": return new[] { KeyCode.Mouse1 };
                case "Submit": return new[] { KeyCode.Return };
                case "Cancel": return new[] { KeyCode.Escape };
                case "Jump": return new[] { KeyCode.Space };
                default: return System.Array.Empty<KeyCode>();
            }
        }
        private static bool AnyKey(string button, HashSet<KeyCode> set)
        {
            foreach (KeyCode k in KeysOf(button)) if (set.Contains(k)) return true;
            return false;
        }

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButton(string buttonName) => buttons.Contains(buttonName) || AnyKey(buttonName, keys);
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName) || AnyKey(buttonName, keysDown);
        public static bool GetButtonUp(string buttonName) => buttonsUp.Contains(buttonName) || AnyKey(buttonName, keysUp);
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
        public static bool GetMouseButton(int button) => keys.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => keysDown.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => keysUp.Contains(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition => mouse;
        public static int touchCount => touches.Count;
        public static UnityEngine.Touch GetTouch(int index) => touches[index];

        public static void SetAxis(string axisName, float value) { axes[axisName] = value; } // host

        // Holds (true) or releases (false) a button; a change makes a down or up edge.
        public static void SetButton(string buttonName, bool pressed) // host
        {
            if (pressed) { if (buttons.Add(buttonName)) buttonsDown.Add(buttonName); }
            else if (buttons.Remove(buttonName)) buttonsUp.Add(buttonName);
        }

        // Holds or releases a key (mouse buttons are KeyCode.Mouse0..Mouse2).
        public static void SetKey(KeyCode key, bool pressed) // host
        {
            if (pressed) { if (keys.Add(key)) keysDown.Add(key); }
            else if (keys.Remove(key)) keysUp.Add(key);
        }

        // A tap: the key is down for the next frame, then released.
        public static void PressKey(KeyCode key) { SetKey(key, true); taps.Add(key); } // host

        public static void SetMousePosition(Vector3 position) { mouse = position; } // host

        // One touch in phase Began for the next frame, then gone; the mouse moves there too.
        public static void Touch(Vector2 position) // host
        {
            touches.Add(new UnityEngine.Touch { fingerId = touches.Count, position = position, phase = TouchPhase.Began });
            mouse = position;
        }

        // Forgets all input: this, CrossPlatformInputManager's virtual axes and buttons, and EventSystem's pointers.
        public static void Clear() // host
        {
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.Clear();
            UnityEngine.EventSystems.EventSystem.ResetPointers();
            axes.Clear(); buttons.Clear(); buttonsDown.Clear(); buttonsUp.Clear();
            keys.Clear(); keysDown.Clear(); keysUp.Clear(); taps.Clear(); touches.Clear();
            mouse = Vector3.zero;
        }

        internal static void EndFrame()
        {
            buttonsDown.Clear(); buttonsUp.Clear(); keysDown.Clear(); keysUp.Clear(); touches.Clear();
            foreach (KeyCode k in taps) SetKey(k, false);
            taps.Clear();
        }
    }
}
