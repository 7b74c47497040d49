/*
 * A trigger zone that hurts and shoves the player while they stay inside it and their growth is
 * below the threshold given to Init. Once growth reaches that threshold, contact does nothing.
 * Damage is limited by a tick interval, and SetEnabled switches both the flag and the collider.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    /// <summary>
    /// Damages the player on contact until their growth passes a threshold (counter via growth, not HP).
    /// </summary>
    [RequireComponent(typeof(Collider2D))]
    public sealed class BossAura : MonoBehaviour
    {
        [SerializeField] private int _damagePerTick = 10;
        [SerializeField] private float _tickInterval = 0.35f;
        [SerializeField] private float _pushSpeed = 6f;

        private PlayerGrowth _growth;
        private Health _playerHealth;
        private float _requiredGrowth01;
        private Collider2D _col;
        private float _nextTickTime;
        private bool _enabled = true;

        public void Init(PlayerGrowth growth, Health playerHealth, float requiredGrowth01)
        {
            _growth = growth;
            _playerHealth = playerHealth;
            _requiredGrowth01 = Mathf.Clamp01(requiredGrowth01);
        }

        private void Awake()
        {
            _col = GetComponent<Collider2D>();
            // The collider is forced to be a trigger so the player can overlap it, which lets
            // OnTriggerStay2D run instead of a solid collision.
            _col.isTrigger = true;
        }

        /// <summary>Toggle collision/damage (e.g. scripted boss intro). Does not clear <see cref="Init"/> refs.</summary>
        public void SetEnabled(bool enabled)
        {
            _enabled = enabled;
            if (_col != null)
            {
                _col.enabled = enabled;
            }
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            if (!_enabled)
            {
                return;
            }

            if (_growth == null || _playerHealth == null || !_playerHealth.IsAlive)
            {
                return;
            }

            if (_growth.Growth01 >= _requiredGrowth01)
            {
                return;
            }

            // Only the exact Health passed to Init counts; any other object with a Health
            // component is ignored.
            if (!other.TryGetComponent<Health>(out var h) || h != _playerHealth)
            {
                return;
            }

            if (Time.time < _nextTickTime)
            {
                return;
            }

            _playerHealth.TakeDamage(_damagePerTick);
            // With the defaults, 10 damage every 0.35 s comes to about three hits per second while
            // the player stays inside.
            _nextTickTime = Time.time + _tickInterval;

            if (other.TryGetComponent<Rigidbody2D>(out var body))
            {
                Vector2 away = other.transform.position - transform.position;
                // When both centres coincide, the push goes straight up to avoid a zero vector.
                // The push replaces the body's velocity rather than adding to it.
                away = away.sqrMagnitude > 0.0001f ? away.normalized : Vector2.up;
                body.linearVelocity = away * _pushSpeed;
            }
        }
    }
}
