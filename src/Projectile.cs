using UnityEngine;

namespace Jam.ItGrows
{
    /// <summary>
    /// Flies in a straight line and damages the first live target on its mask that it touches.
    /// </summary>
    [RequireComponent(typeof(Rigidbody2D))]
    public sealed class Projectile : MonoBehaviour
    {
        [Header("Flight")]
        [SerializeField] private float _speed = 12f;
        [SerializeField, Min(0f)] private float _lifetime = 2f;

        [Header("Damage")]
        [SerializeField] private int _damage = 1;
        [SerializeField] private LayerMask _targetMask;

        private Rigidbody2D _rb;
        private bool _hit;

        private void Awake()
        {
            _rb = GetComponent<Rigidbody2D>();
        }

        public void Init(Vector2 direction)
        {
            _rb.linearVelocity = direction.normalized * _speed;
            // Lifetime counts from Init, so a missed shot does not fly forever.
            Destroy(gameObject, _lifetime);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // Guards against a second target touched in the same step, before Destroy takes effect.
            if (_hit)
                return;

            // Layer mask test: the bit for the other collider's layer must be set.
            if ((_targetMask.value & (1 << other.gameObject.layer)) == 0)
                return;

            // Dying targets are skipped, so the shot flies on instead of being spent on a corpse.
            if (!other.TryGetComponent<IDamageable>(out var damageable) || !damageable.IsAlive)
                return;

            _hit = true;
            damageable.TakeDamage(_damage);
            Destroy(gameObject);
        }
    }
}
