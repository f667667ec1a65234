// Stand-in for the engine's float maths helpers.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);

        public static float Max(float a, float b) => Math.Max(a, b);

        public static float Floor(float f) => (float)Math.Floor(f);

        public static int FloorToInt(float f) => (int)Math.Floor(f);

        // Halves round to the even neighbour.
        public static float Round(float f) => (float)Math.Round(f);

        public static int RoundToInt(float f) => (int)Math.Round(f);

        // t is clamped to [0, 1].
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }
}
