// Stand-in for the engine's random number source.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random rng = new System.Random();

        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }
}
