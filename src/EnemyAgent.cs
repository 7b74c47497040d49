/*
 * Each physics step, asks the IEnemyBehavior on the same GameObject for a direction toward or
 * around Target and hands it to EnemyMotor2D, which turns it into velocity. With no target or no
 * behavior, the motor eases to a stop instead.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    [RequireComponent(typeof(EnemyMotor2D))]
    public sealed class EnemyAgent : MonoBehaviour
    {
        public Transform Target { get; private set; }

        private EnemyMotor2D _motor;
        private IEnemyBehavior _behavior;

        private void Awake()
        {
            _motor = GetComponent<EnemyMotor2D>();
            _behavior = GetComponent<IEnemyBehavior>();
        }

        public void SetTarget(Transform target)
        {
            Target = target;
        }

        private void FixedUpdate()
        {
            if (Target == null || _behavior == null)
            {
                _motor.Stop();
                return;
            }

            Vector2 desired = _behavior.GetDesiredVelocity(transform, Target);
            _motor.SetMoveDirection(desired);
        }
    }
}
