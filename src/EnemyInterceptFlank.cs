/*
 * Heads toward the target but angled to one side, re-rolling the side at random every
 * _switchPeriod seconds. The enemy therefore approaches on a slanted path that may change sides.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    public sealed class EnemyInterceptFlank : MonoBehaviour, IEnemyBehavior
    {
        [SerializeField] private float _lead = 0.65f;
        [SerializeField] private float _flank = 0.9f; // side offset
        [SerializeField] private float _switchPeriod = 1.2f;

        private float _nextSwitchTime;
        private float _side = 1f;

        public Vector2 GetDesiredVelocity(Transform self, Transform target)
        {
            if (Time.time >= _nextSwitchTime)
            {
                _side = Random.value < 0.5f ? -1f : 1f;
                _nextSwitchTime = Time.time + _switchPeriod;
            }

            var to = (Vector2)(target.position - self.position);
            var toDir = to.sqrMagnitude > 0.0001f ? to.normalized : Vector2.zero;

            var tangent = new Vector2(-toDir.y, toDir.x);
            var intercept = toDir * _lead + tangent * (_flank * _side);

            // With the defaults the result is toDir·1.65 + tangent·0.9·side, about 29° off the
            // direct line. When the enemy is at the target it is zero.
            return (intercept + toDir).normalized;
        }
    }
}
