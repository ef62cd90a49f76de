// Stand-in for Unity's Screen and Input: a fixed screen size and the input the start feeds in.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static float dpi = 160f;
        public static int sleepTimeout;
        public static bool fullScreen = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static partial class Input
    {
        internal static readonly HashSet<string> down = new HashSet<string>();
        internal static readonly HashSet<string> held = new HashSet<string>();

        public static Vector3 mousePosition;
        /// <summary>The device's tilt; this machine has no accelerometer, so it stays as the start sets it.</summary>
        public static Vector3 acceleration;
        public static int touchCount { get { return 0; } }

        /// <summary>Used by the start: the key counts as pressed for the next frame.</summary>
        public static void Press(string key)
        {
            down.Add(key.ToLowerInvariant());
            held.Add(key.ToLowerInvariant());
        }

        internal static void EndFrame()
        {
            foreach (string k in down) held.Remove(k);
            down.Clear();
        }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString().ToLowerInvariant()); }
        public static bool GetKeyDown(string name) { return down.Contains(name.ToLowerInvariant()); }
        public static bool GetKey(KeyCode key) { return held.Contains(key.ToString().ToLowerInvariant()); }
        public static bool GetKey(string name) { return held.Contains(name.ToLowerInvariant()); }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetButtonDown(string name) { return down.Contains(name.ToLowerInvariant()); }
        public static bool GetButton(string name) { return held.Contains(name.ToLowerInvariant()); }
        /// <summary>A pressed button is a tap: it goes down and comes up in the same frame.</summary>
        public static bool GetButtonUp(string name) { return down.Contains(name.ToLowerInvariant()); }
        public static float GetAxis(string name) { return 0f; }

        /// <summary>No game controller is attached to this machine.</summary>
        public static string[] GetJoystickNames() { return new string[0]; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButton(int button) { return false; }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Menu, Mouse0, Mouse1,
        LeftShift, LeftControl, LeftAlt
    }
}
