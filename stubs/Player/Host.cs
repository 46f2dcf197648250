// Stands in for the Unity player (host): the player's side of the engine stand-in. It loads the first scene,
// queues the user's key presses for the frame, keeps the frames in step with the network, and learns when
// the game asked to quit.
using UnityEngine;

namespace Player
{
    static class Host
    {
        /// <summary>Loads the first scene of the build, as the player does at start.</summary>
        public static void LoadFirstScene(string name) { PlayerLoop.LoadScene(name); }

        /// <summary>Queues a key press: down in the next frame, up in the one after.</summary>
        public static void PressKey(KeyCode key) { Input.PressKey(key); }

        /// <summary>True while a queued key press has not yet been released.</summary>
        public static bool KeyPending { get { return Input.pending; } }

        /// <summary>Before a frame: waits (real time, up to the limit) for the requests on the network, so the game's
        /// clock does not run ahead of its loopback answers, which on a device come within a frame.</summary>
        public static void AwaitRequests(System.TimeSpan limit)
        {
            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
            while (WWW.pending > 0 && sw.Elapsed < limit) System.Threading.Thread.Sleep(1);
        }

        /// <summary>True once the game called Application.Quit.</summary>
        public static bool QuitRequested { get { return PlayerLoop.quitRequested; } }
    }
}
