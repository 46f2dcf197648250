// Stands in for the Unity player (host): the player's side of the engine stand-in. It loads the first scene,
// queues the user's key presses for the frame, and learns when the game asked to quit.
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

        /// <summary>True once the game called Application.Quit.</summary>
        public static bool QuitRequested { get { return PlayerLoop.quitRequested; } }
    }
}
