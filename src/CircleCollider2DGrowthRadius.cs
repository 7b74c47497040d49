/*
 * Resizes a CircleCollider2D every frame to its Inspector radius times the factor
 * GrowthScaleService.GetScale01 returns for the configured multipliers and curve.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    [RequireComponent(typeof(CircleCollider2D))]
    public sealed class CircleCollider2DGrowthRadius : MonoBehaviour
    {
        [SerializeField] private float _minRadiusMultiplier = 1f;
        [SerializeField] private float _maxRadiusMultiplier = 2.5f;
        [SerializeField] private AnimationCurve _curve = AnimationCurve.Linear(0, 0, 1, 1);

        private CircleCollider2D _collider;
        private float _baseRadius;

        private void Awake()
        {
            _collider = GetComponent<CircleCollider2D>();
            // Captured once, so each Apply multiplies from the original radius instead of
            // compounding on the last result.
            _baseRadius = _collider.radius; // берём “как в инспекторе”
        }

        /// <summary>
        /// Applying on enable sets the size before the first Update.
        /// </summary>
        private void OnEnable() => Apply();
        private void Update() => Apply();

        private void Apply()
        {
            float scale01 = GrowthScaleService.GetScale01(_minRadiusMultiplier, _maxRadiusMultiplier, _curve);
            _collider.radius = _baseRadius * scale01;
        }
    }
}
