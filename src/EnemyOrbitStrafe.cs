/*
 * Circles the target at about _desiredRadius. It combines a sideways push, whose direction is
 * re-rolled every _switchPeriod seconds, with an inward or outward push whenever the distance
 * leaves the dead-zone band.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    public sealed class EnemyOrbitStrafe : MonoBehaviour, IEnemyBehavior
    {
        [SerializeField] private float _desiredRadius = 3f;
        [SerializeField] private float _radiusDeadZone = 0.35f;
        [SerializeField] private float _orbitStrength = 1f;
        [SerializeField] private float _inOutStrength = 1.2f;
        [SerializeField] private float _switchPeriod = 2f; // flip strafe direction periodically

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
            float dist = to.magnitude;
            var toDir = dist > 0.0001f ? to / dist : Vector2.zero;

            // Tangent direction (perpendicular to to-player)
            var tangent = new Vector2(-toDir.y, toDir.x) * _side;

            // Push in/out to maintain radius band
            float err = dist - _desiredRadius;
            // With the defaults, at distance 4 the error of 1 exceeds 0.35, so band is +1 and the
            // enemy moves inward. At distance 2 band is -1 and it moves away. From 2.65 to 3.35
            // band is 0 and it only orbits.
            float band = Mathf.Abs(err) <= _radiusDeadZone ? 0f : Mathf.Sign(err);

            var desired = tangent * _orbitStrength + toDir * (band * _inOutStrength);
            // Only the direction survives: tangent·1 plus toDir·1.2 points about 50° inward from
            // the tangent. The result is zero when the enemy is on the target.
            return desired.sqrMagnitude > 0.0001f ? desired.normalized : Vector2.zero;
        }
    }
}
