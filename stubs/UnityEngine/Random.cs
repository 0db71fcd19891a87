// Stand-in for Unity's UnityEngine.Random: deterministic, seeded with 0 and reseeded by the host per scene.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(0);

        internal static void Reseed(int seed) => rng = new System.Random(seed);

        /// <summary>A float between min and max, both included.</summary>
        public static float Range(float min, float max) => min + (max - min) * (float)rng.NextDouble();

        /// <summary>An int from min up to max, max excluded; (max, min] when max is below min; min when equal.</summary>
        public static int Range(int min, int max) =>
            min < max ? min + rng.Next(max - min) : min > max ? min - rng.Next(min - max) : min;
    }
}
