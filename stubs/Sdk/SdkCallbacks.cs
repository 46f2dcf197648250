// Stand-in helper shared by the SDK stand-ins: the vendors' plugins answer their callbacks later, from a
// hidden object of their own; this runs queued answers on the next frame of the player loop, so a caller's
// code after its call runs first, as with the real services.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sdk
{
    internal class SdkCallbacks : MonoBehaviour
    {
        static SdkCallbacks runner;
        static readonly Queue<Action> queue = new Queue<Action>();

        /// <summary>Runs the action on a following frame.</summary>
        internal static void Later(Action action)
        {
            if (action == null) return;
            if (!runner)
            {
                // The runner is gone only when a player reset destroyed every object; what it held is dropped with it.
                queue.Clear();
                GameObject go = new GameObject("SdkCallbacks");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<SdkCallbacks>();
            }
            queue.Enqueue(action);
        }

        void Update()
        {
            int count = queue.Count;
            for (int i = 0; i < count && queue.Count > 0; i++)
            {
                Action action = queue.Dequeue();
                try { action(); }
                catch (Exception ex) { Debug.LogException(ex); }
            }
        }
    }
}
