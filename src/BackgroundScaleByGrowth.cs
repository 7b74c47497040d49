/*
 * Shrinks a world root's X and Y toward a minimum scale as player growth rises, easing the current
 * scale toward that target each frame while Z stays 1.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    /// <summary>
    /// Scales a WorldRoot uniformly based on player growth (0..1).
    /// </summary>
    public sealed class BackgroundScaleByGrowth : MonoBehaviour
    {
        [Header("Tuning")]
        [SerializeField] private float _minScale = 0.55f;
        [SerializeField] private float _smoothing = 10f;

        [SerializeField] private PlayerGrowth _growth;
        [SerializeField] private Transform _worldRoot;

        private float _current;

        private void Awake()
        {
            _current = 1f;
            Apply(_current);
        }

        private void Update()
        {
            if (_growth == null || _worldRoot == null)
            {
                return;
            }

            // The square root makes most of the shrink happen early: growth 0.25 gives t = 0.5, so
            // with a minimum of 0.55 the target is 1 + (0.55 − 1) · 0.5 = 0.775.
            var target = Mathf.Lerp(1f, _minScale, Mathf.Sqrt(_growth.Growth01));
            // This easing does not depend on frame rate: with smoothing 10 and a 0.1 s frame, the
            // step closes 1 − e^−1, about 63%, of the remaining gap.
            _current = Mathf.Lerp(_current, target, 1f - Mathf.Exp(-_smoothing * Time.deltaTime));
            Apply(_current);
        }

        private void Apply(float s)
        {
            _worldRoot.localScale = new Vector3(s, s, 1f);
        }
    }
}
