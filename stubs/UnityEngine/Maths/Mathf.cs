// Stand-in for Unity's Mathf: the float maths helpers the game uses, with Unity's behaviour.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;

        /// <summary>Linear blend with t clamped to 0..1.</summary>
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        /// <summary>Where value lies between a and b, clamped to 0..1 (0 when a equals b).</summary>
        public static float InverseLerp(float a, float b, float value) => a != b ? Clamp01((value - a) / (b - a)) : 0f;

        public static float MoveTowards(float current, float target, float maxDelta)
        {
            if (Math.Abs(target - current) <= maxDelta)
            {
                return target;
            }
            return current + Math.Sign(target - current) * maxDelta;
        }

        /// <summary>True when a and b differ by less than a millionth of the larger one (or a tiny epsilon).</summary>
        public static bool Approximately(float a, float b) =>
            Math.Abs(b - a) < Math.Max(0.000001f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);

        public static float Exp(float power) => (float)Math.Exp(power);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Abs(float f) => Math.Abs(f);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);

        /// <summary>1 for zero or positive values, -1 for negative ones.</summary>
        public static float Sign(float f) => f >= 0f ? 1f : -1f;

        public static int FloorToInt(float f) => (int)Math.Floor(f);

        /// <summary>Rounds halves to the even neighbour, as Unity does.</summary>
        public static int RoundToInt(float f) => (int)Math.Round(f);

        private static readonly int[] s_perm = BuildPermutation();

        /// <summary>Smooth 2D gradient noise in 0..1, repeating every 256 units.</summary>
        public static float PerlinNoise(float x, float y)
        {
            double fx = Math.Floor(x);
            double fy = Math.Floor(y);
            int xi = (int)((long)fx & 255);
            int yi = (int)((long)fy & 255);
            float dx = (float)(x - fx);
            float dy = (float)(y - fy);
            float u = Fade(dx);
            float v = Fade(dy);

            int aa = s_perm[s_perm[xi] + yi];
            int ab = s_perm[s_perm[xi] + yi + 1];
            int ba = s_perm[s_perm[xi + 1] + yi];
            int bb = s_perm[s_perm[xi + 1] + yi + 1];

            float x1 = Lerp(Grad(aa, dx, dy), Grad(ba, dx - 1f, dy), u);
            float x2 = Lerp(Grad(ab, dx, dy - 1f), Grad(bb, dx - 1f, dy - 1f), u);
            float n = Lerp(x1, x2, v);
            return Clamp01((n + 1f) * 0.5f);
        }

        private static float Fade(float t) => t * t * t * (t * (t * 6f - 15f) + 10f);

        private static float Grad(int hash, float x, float y)
        {
            switch (hash & 7)
            {
                case 0: return x + y;
                case 1: return -x + y;
                case 2: return x - y;
                case 3: return -x - y;
                case 4: return x;
                case 5: return -x;
                case 6: return y;
                default: return -y;
            }
        }

        private static int[] BuildPermutation()
        {
            // A fixed shuffle of 0..255, doubled so lookups need no wrapping.
            var p = new int[256];
            for (int i = 0; i < 256; i++)
            {
                p[i] = i;
            }
            var rng = new System.Random(1234);
            for (int i = 255; i > 0; i--)
            {
                int j = rng.Next(i + 1);
                (p[i], p[j]) = (p[j], p[i]);
            }
            var perm = new int[512];
            for (int i = 0; i < 512; i++)
            {
                perm[i] = p[i & 255];
            }
            return perm;
        }
    }
}
