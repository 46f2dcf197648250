// Stand-in for UnityEngine.Input: key presses come from a queue the player fills (one press is down for a frame,
// then up the next frame); there is no touch screen, so touches are empty.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly Queue<KeyCode> queued = new Queue<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly object gate = new object();

        /// <summary>Queues a key press (down on the next frame, up the frame after). Called by the player.</summary>
        public static void PressKey(KeyCode key) { lock (gate) queued.Enqueue(key); }
        /// <summary>True while a queued press has not yet been released.</summary>
        public static bool pending { get { lock (gate) return queued.Count > 0 || held.Count > 0; } }

        /// <summary>Moves the keys on by one frame: last frame's keys go up, the next queued press goes down.</summary>
        internal static void BeginFrame()
        {
            lock (gate)
            {
                down.Clear(); up.Clear();
                foreach (KeyCode k in held) up.Add(k);
                held.Clear();
                if (up.Count == 0 && queued.Count > 0)
                {
                    KeyCode k = queued.Dequeue();
                    down.Add(k); held.Add(k);
                }
            }
        }
        internal static void Reset() { lock (gate) { queued.Clear(); down.Clear(); held.Clear(); up.Clear(); } }

        public static bool GetKeyDown(KeyCode key) { lock (gate) return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { lock (gate) return up.Contains(key); }
        public static bool GetKey(KeyCode key) { lock (gate) return held.Contains(key); }

        public static Touch[] touches { get { return new Touch[0]; } }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Home = 278, End = 279, PageUp = 280, PageDown = 281, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }
}
