/*
 * Drives a Rigidbody2D from a direction. Only the direction is used, scaled to _maxSpeed, and
 * velocity moves toward it by at most _acceleration times the fixed step per call, so both methods
 * belong in FixedUpdate.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    [RequireComponent(typeof(Rigidbody2D))]
    public sealed class EnemyMotor2D : MonoBehaviour
    {
        [SerializeField] private float _maxSpeed = 2.2f;
        [SerializeField] private float _acceleration = 18f;

        private Rigidbody2D _rb;

        private void Awake()
        {
            _rb = GetComponent<Rigidbody2D>();
        }

        public void SetMoveDirection(Vector2 dir)
        {
            if (_maxSpeed <= 0f)
            {
                Stop();
                return;
            }

            // Any vector above the tiny threshold gives full speed, so a shorter input vector does
            // not slow the body.
            var d = dir.sqrMagnitude > 0.0001f ? dir.normalized : Vector2.zero;
            var desired = d * _maxSpeed;

            // With the defaults and a 0.02 s step, velocity changes by 0.36 per call and reaches
            // 2.2 from rest in 7 calls.
            _rb.linearVelocity = Vector2.MoveTowards(
                _rb.linearVelocity,
                desired,
                _acceleration * Time.fixedDeltaTime
            );
        }

        public void Stop()
        {
            _rb.linearVelocity = Vector2.MoveTowards(
                _rb.linearVelocity,
                Vector2.zero,
                _acceleration * Time.fixedDeltaTime
            );
        }
    }
}
