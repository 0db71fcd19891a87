// Stand-in for Unity's UnityEngine.Time and Input: simulated frames of 1/60 s and a keyboard the host presses.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every simulated frame lasts exactly this long, where Unity's frame time follows real
        /// time and varies.
        /// </summary>
        internal const float Frame = 1f / 60f;
        internal static double t, ut, ft;
        internal static float dt, udt;
        internal static bool inFixed;

        public static float time => (float)(inFixed ? ft : t);
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float unscaledDeltaTime => udt;
        /// <summary>
        /// Sums the simulated frame times, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)ut;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static readonly List<(KeyCode key, bool press)> pending = new List<(KeyCode, bool)>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool anyKeyDown => down.Count > 0;

        /// <summary>Applies the presses and releases made since the last frame.</summary>
        internal static void NextFrame()
        {
            down.Clear();
            up.Clear();
            foreach (var (key, press) in pending)
            {
                if (press)
                {
                    down.Add(key);
                    held.Add(key);
                }
                else
                {
                    up.Add(key);
                    held.Remove(key);
                }
            }
            pending.Clear();
        }
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
    }
}
