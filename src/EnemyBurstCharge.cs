/*
 * Cycles an enemy through windup, dash and recover phases and returns a movement direction for
 * each phase. The dash heading is locked when windup ends and then bent a little toward the target
 * on each step. The phase and timer live in the instance and are reset in OnEnable. Each call adds
 * one fixed step to the timer, so the phase lengths match seconds only if the method is called
 * once per physics step.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    public sealed class EnemyBurstCharge : MonoBehaviour, IEnemyBehavior
    {
        [SerializeField] private float _dashRange = 6f;
        [SerializeField] private float _windupTime = 0.45f;
        [SerializeField] private float _dashTime = 0.25f;
        [SerializeField] private float _recoverTime = 0.55f;
        [SerializeField] private float _dashSteer = 0.15f;

        private enum State { Windup, Dash, Recover }
        private State _state;

        private float _t;
        private Vector2 _dashDir;

        public Vector2 GetDesiredVelocity(Transform self, Transform target)
        {
            var to = (Vector2)(target.position - self.position);
            float dist = to.magnitude;
            // Guards the division when the enemy sits on the target, so the direction becomes zero
            // rather than NaN.
            var toDir = dist > 0.0001f ? to / dist : Vector2.zero;

            switch (_state)
            {
                case State.Windup:
                    _t += Time.fixedDeltaTime;
                    if (_t >= _windupTime)
                    {
                        _state = State.Dash;
                        _t = 0f;
                        _dashDir = toDir;
                    }
                    // Slow-ish creep while winding up
                    return toDir * 0.35f;

                case State.Dash:
                    _t += Time.fixedDeltaTime;
                    // Small steering during dash
                    _dashDir = Vector2.Lerp(_dashDir, toDir, _dashSteer).normalized;
                    if (_t >= _dashTime)
                    {
                        _state = State.Recover;
                        _t = 0f;
                    }
                    return _dashDir;

                case State.Recover:
                default:
                    _t += Time.fixedDeltaTime;
                    if (_t >= _recoverTime)
                    {
                        _state = State.Windup;
                        _t = 0f;
                    }
                    // If player is too far, allow re-engage
                    if (dist > _dashRange)
                    {
                        _state = State.Windup;
                    }
                    return Vector2.zero;
            }
        }

        private void OnEnable()
        {
            _state = State.Windup;
            _t = 0f;
            _dashDir = Vector2.up;
        }
    }
}
