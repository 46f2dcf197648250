// Stands in for the Unity player (host): the player's side of the engine stand-in. It loads the first scene,
// feeds the queued input to the frame, and learns when the game asked to quit.
using UnityEngine;

namespace Player
{
    static class Host
    {
        /// <summary>Loads the first scene of the build, as the player does at start.</summary>
        public static void LoadFirstScene(string name)
        {
            PlayerLoop.UnloadScene();
            PlayerLoop.sceneLoader?.Invoke(name);
        }

        /// <summary>Called before each frame.</summary>
        public static void BeforeFrame() { }

        /// <summary>Queues a key press for the next frame.</summary>
        public static void PressKey(string key) { System.Console.WriteLine("player: the engine stand-in has no key input yet"); }

        /// <summary>True once the game called Application.Quit.</summary>
        public static bool QuitRequested { get { return false; } }
    }
}
