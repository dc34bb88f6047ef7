// Stand-in for Unity's Input, Screen and Time: the host sets the pointer, keys, touches and screen
// each frame, and the runner's frame loop sets the clock.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> sHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> sHeldBefore = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        /// <summary>Host side: holds or releases a key or a mouse button (Mouse0 is the left one).</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held) sHeld.Add(key); else sHeld.Remove(key);
        }

        public static bool GetKey(KeyCode key) { return sHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return sHeld.Contains(key) && !sHeldBefore.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }

        internal static void EndFrame()
        {
            sHeldBefore.Clear();
            sHeldBefore.UnionWith(sHeld);
        }

        internal static void Reset()
        {
            sHeld.Clear();
            sHeldBefore.Clear();
            touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>
    /// These are fixed values that the host may overwrite: 1920 by 1080 at 96 dpi until set.
    /// Unity's width, height and dpi are read-only and report the real display, and its dpi can be
    /// 0 when unknown.
    /// </summary>
    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi { get; set; } = 96f;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }
}
