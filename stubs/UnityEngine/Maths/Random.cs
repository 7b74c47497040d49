// Stand-in for Unity's Random: a seedable pseudo-random source with Unity's range rules.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_rng = new System.Random();

        /// <summary>Restarts the sequence from the seed, so runs repeat.</summary>
        public static void InitState(int seed)
        {
            s_rng = new System.Random(seed);
        }

        /// <summary>A float in 0..1, both ends included.</summary>
        public static float value => (float)(s_rng.Next() / (double)(int.MaxValue - 1));

        /// <summary>A float in min..max, both ends included.</summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * value;

        /// <summary>An int from min up to but not including max (min when they are equal).</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive > minInclusive)
            {
                return s_rng.Next(minInclusive, maxExclusive);
            }
            if (maxExclusive == minInclusive)
            {
                return minInclusive;
            }
            // Reversed bounds count down from min, never reaching max.
            return minInclusive - s_rng.Next(0, minInclusive - maxExclusive);
        }

        /// <summary>A point uniformly inside the circle of radius 1.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = s_rng.NextDouble() * 2.0 * Math.PI;
                double radius = Math.Sqrt(s_rng.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }
    }
}
