// Stand-in for what the Unity player (host) sees of the engine: how many requests are on the network, so the
// player's frame clock keeps in step with them (on a device the loopback answer comes within a frame).
using System.Threading;

namespace UnityEngine
{
    public partial class WWW
    {
        static int inFlight;

        /// <summary>Requests sent and not yet answered (or failed).</summary>
        public static int pending { get { return Volatile.Read(ref inFlight); } }
    }
}
