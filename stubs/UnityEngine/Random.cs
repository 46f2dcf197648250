// Stand-in for UnityEngine.Random, on System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();
        static int _seed;
        public static int seed { get { return _seed; } set { _seed = value; rng = new System.Random(value); } }
        /// <summary>A number from 0 to 1, both included.</summary>
        public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }
        /// <summary>An int from min (included) to max (excluded).</summary>
        public static int Range(int min, int max) { return max == min ? min : max > min ? rng.Next(min, max) : rng.Next(max + 1, min + 1); }
        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }
    }
}
