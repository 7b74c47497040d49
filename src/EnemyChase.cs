/*
 * Steers a Rigidbody2D straight at a target, moving its velocity toward full speed in that
 * direction by at most _acceleration times the fixed step each physics tick. With no target it
 * returns early and leaves the current velocity untouched.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    [RequireComponent(typeof(Rigidbody2D))]
    public sealed class EnemyChase : MonoBehaviour
    {
        [SerializeField] private float _maxSpeed = 2.2f;
        [SerializeField] private float _acceleration = 18f;

        private Rigidbody2D _rb;
        private Transform _target;

        public Transform Target => _target;

        private void Awake()
        {
            _rb = GetComponent<Rigidbody2D>();
        }

        public void SetTarget(Transform target)
        {
            _target = target;
        }

        private void FixedUpdate()
        {
            if (_target == null)
            {
                return;
            }

            var to = (Vector2)(_target.position - transform.position);
            // When the enemy is on the target the direction is zero, so the body brakes toward
            // rest instead of normalising a zero vector.
            var dir = to.sqrMagnitude > 0.0001f ? to.normalized : Vector2.zero;

            var desiredVelocity = dir * _maxSpeed;
            _rb.linearVelocity = Vector2.MoveTowards(
                _rb.linearVelocity,
                desiredVelocity,
                _acceleration * Time.fixedDeltaTime
            );
        }
    }
}
