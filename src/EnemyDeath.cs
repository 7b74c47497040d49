/*
 * Turns an enemy's death into a one-shot sequence, triggered by Health.Died or by ForceDie after
 * an optional delay. It disables the listed behaviours and colliders, zeroes velocity, plays the
 * level-matched death effect, and destroys the GameObject once the effect's reported duration has
 * passed. The _isDying flag makes repeated triggers do nothing.
 */
using System.Collections;
using UnityEngine;

namespace Jam.ItGrows
{
    [RequireComponent(typeof(Health))]
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(EnemyDeathEffect))]
    public sealed class EnemyDeath : MonoBehaviour
    {
        [Header("Refs")]
        [SerializeField] private Health _health;
        [SerializeField] private EnemyDeathEffect _deathEffect;

        [SerializeField] private Rigidbody2D _rb;
        [SerializeField] private Collider2D[] _colliders;
        [SerializeField] private Behaviour[] _disableOnDeath; // AI, controller, shooter...

        private bool _isDying;

        /// <summary>
        /// Editor-time auto-wiring: colliders are gathered from this object and its children, while
        /// _disableOnDeath is left untouched and must be filled by hand.
        /// </summary>
        private void Reset()
        {
            _health = GetComponent<Health>();
            _deathEffect = GetComponent<EnemyDeathEffect>();
            _rb = GetComponent<Rigidbody2D>();
            _colliders = GetComponentsInChildren<Collider2D>();
        }

        /// <summary>
        /// Subscribing in OnEnable and unsubscribing in OnDisable means a disabled component
        /// ignores Died.
        /// </summary>
        private void OnEnable()
        {
            if (_health != null)
            {
                _health.Died += OnDied;
            }
        }

        private void OnDisable()
        {
            if (_health != null)
            {
                _health.Died -= OnDied;
            }
        }

        private void OnDied()
        {
            BeginDeath();
        }

        public void ForceDie(float delay)
        {
            // Stops new timers once dying. Several pending ForceDie calls can still overlap, but
            // BeginDeath runs its body only once.
            if (_isDying)
            {
                return;
            }

            StartCoroutine(ForceDieRoutine(delay));
        }

        private IEnumerator ForceDieRoutine(float delay)
        {
            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }

            BeginDeath();
        }

        private void BeginDeath()
        {
            if (_isDying)
            {
                return;
            }
            _isDying = true;

            // Disable gameplay / AI
            if (_disableOnDeath != null)
            {
                // If this list holds the movement components, they stop writing velocity, so the
                // zeroing below is not overwritten on the next physics step.
                for (int i = 0; i < _disableOnDeath.Length; i++)
                {
                    var b = _disableOnDeath[i];
                    if (b != null)
                    {
                        b.enabled = false;
                    }
                }
            }

            // Disable collisions
            if (_colliders != null)
            {
                for (int i = 0; i < _colliders.Length; i++)
                {
                    var c = _colliders[i];
                    if (c != null)
                    {
                        c.enabled = false;
                    }
                }
            }

            // Stop physics
            if (_rb != null)
            {
                _rb.linearVelocity = Vector2.zero;
            }

            // Stays 0 when there is no effect, in which case destruction is delayed only by the
            // 0.01 s floor.
            float duration = 0f;

            if (_deathEffect != null)
            {
                int level = 1;
                // Without EnemyLevel the effect uses level 1.
                if (TryGetComponent<EnemyLevel>(out var el))
                {
                    level = el.Level;
                }

                duration = _deathEffect.Play(level);
            }

            // Destroy after effect
            Destroy(gameObject, Mathf.Max(0.01f, duration));
        }
    }
}
