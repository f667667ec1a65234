// Stand-in for the engine's random number source.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random rng = new System.Random();

        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);

        // The upper bound is excluded.
        public static int Range(int min, int max) => rng.Next(min, max);

        // From 0 to 1, both included.
        public static float value => rng.Next(0, 16777217) / 16777216f;
    }
}
