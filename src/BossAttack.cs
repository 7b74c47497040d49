/*
 * Spawns wave objects as children of the boss on a fixed cooldown while firing is enabled and the
 * player is alive, and hands each wave the player's transform and health. Init stores the targets
 * and leaves firing off. SetEnabled turns firing on and delays the first wave.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    /// <summary>
    /// Spawns outward waves on cooldown; Init injects target components.
    /// </summary>
    public sealed class BossAttack : MonoBehaviour
    {
        [Header("Rate")]
        [SerializeField] private float _cooldown = 1.2f;

        [SerializeField] private BossWave _wavePrefab;

        private Transform _player;
        private Health _playerHealth;
        private float _nextFireTime;
        private bool _isEnabled;

        public void Init(Transform player, Health playerHealth)
        {
            _player = player;
            _playerHealth = playerHealth;
            _isEnabled = false;
        }

        /// <summary>Enable/disable spawning without tearing down internal refs.</summary>
        public void SetEnabled(bool enabled)
        {
            _isEnabled = enabled;
            // Any call resets the timer, so after enabling, the first wave comes 0.25 s later
            // rather than at once.
            _nextFireTime = Time.time + 0.25f; // small grace window
        }

        private void Update()
        {
            if (!_isEnabled)
            {
                return;
            }

            if (_player == null || _playerHealth == null || !_playerHealth.IsAlive)
            {
                return;
            }

            if (Time.time < _nextFireTime)
            {
                return;
            }

            FireWave();
            // The cooldown counts from the frame that fired. With no prefab set, the timer still
            // advances and nothing spawns.
            _nextFireTime = Time.time + _cooldown;
        }

        private void FireWave()
        {
            if (_wavePrefab == null)
            {
                return;
            }

            // The wave is parented to the boss at zero local offset, so it starts at the boss and
            // moves with its transform.
            var wave = Instantiate(_wavePrefab, transform);
            wave.transform.localPosition = Vector3.zero;
            wave.transform.localRotation = Quaternion.identity;
            wave.Init(_player, _playerHealth);
        }
    }
}
