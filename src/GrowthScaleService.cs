/*
 * Holds one static PlayerGrowth so any code can turn the current growth into a scale between given
 * bounds.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    public static class GrowthScaleService
    {
        private static PlayerGrowth _growth;

        public static void Bind(PlayerGrowth growth)
        {
            _growth = growth;
        }

        /// <summary>
        /// Clears only if the same instance is passed, so unbinding an old one does not drop a
        /// newer binding.
        /// </summary>
        public static void Unbind(PlayerGrowth growth)
        {
            if (_growth == growth)
            {
                _growth = null;
            }
        }

        /// <summary>
        /// Returns 1 when nothing is bound, whatever the bounds. Otherwise growth is clamped,
        /// passed through the curve if given, clamped again and used to blend; for example, growth
        /// 0.5 with no curve, min 1 and max 3 gives 2.
        /// </summary>
        public static float GetScale01(float minScale, float maxScale, AnimationCurve curve)
        {
            if (_growth == null)
            {
                return 1f;
            }

            var t = Mathf.Clamp01(_growth.Growth01);
            var k = curve != null ? curve.Evaluate(t) : t;
            return Mathf.Lerp(minScale, maxScale, Mathf.Clamp01(k));
        }
    }
}
