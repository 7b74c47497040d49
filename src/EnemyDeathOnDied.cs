/*
 * Handles death by wiring itself in Awake: it looks up missing refs on the same GameObject, throws
 * if Health or EnemyDeathEffect is absent, and listens to Died until the object is destroyed. On
 * the first Died it disables the listed behaviours and colliders, halts the Rigidbody2D and
 * removes it from simulation, plays the level's death effect, and destroys the GameObject after
 * the returned duration.
 */
using System.Collections;
using UnityEngine;

namespace Jam.ItGrows
{
    public sealed class EnemyDeathOnDied : MonoBehaviour
    {
        [Header("Refs")]
        [SerializeField] private Health _health;
        [SerializeField] private EnemyLevel _level;
        [SerializeField] private EnemyDeathEffect _effect;

        [Header("Disable On Death")]
        [SerializeField] private Behaviour[] _disableBehaviours;
        [SerializeField] private Collider2D[] _disableColliders;
        [SerializeField] private Rigidbody2D _rb;

        private bool _dying;

        private void Awake()
        {
            if (_health == null) _health = GetComponent<Health>();
            if (_level == null) _level = GetComponent<EnemyLevel>();
            if (_effect == null) _effect = GetComponent<EnemyDeathEffect>();
            if (_rb == null) _rb = GetComponent<Rigidbody2D>();

            if (_health == null) throw new System.ArgumentNullException(nameof(_health));
            if (_effect == null) throw new System.ArgumentNullException(nameof(_effect));

            // Subscribed for the whole lifetime, so the handler stays attached even while this
            // component is disabled; OnDestroy removes it.
            _health.Died += OnDied;
        }

        private void OnDestroy()
        {
            if (_health != null) _health.Died -= OnDied;
        }

        private void OnDied()
        {
            if (_dying) return;
            _dying = true;

            // Stop/Disable
            DisableAll();

            int level = _level != null ? _level.Level : 1;
            float duration = _effect.Play(level);

            StartCoroutine(DestroyAfter(duration));
        }

        private void DisableAll()
        {
            if (_disableBehaviours != null)
            {
                for (int i = 0; i < _disableBehaviours.Length; i++)
                {
                    var b = _disableBehaviours[i];
                    if (b != null) b.enabled = false;
                }
            }

            if (_disableColliders != null)
            {
                for (int i = 0; i < _disableColliders.Length; i++)
                {
                    var c = _disableColliders[i];
                    if (c != null) c.enabled = false;
                }
            }

            if (_rb != null)
            {
                _rb.linearVelocity = Vector2.zero;
                // Turning simulation off stops forces and contacts, not only the current velocity.
                _rb.simulated = false;
            }
        }

        private IEnumerator DestroyAfter(float seconds)
        {
            // A zero or negative duration destroys the object in the same frame without waiting.
            if (seconds > 0f)
                yield return new WaitForSeconds(seconds);

            Destroy(gameObject);
        }
    }
}
