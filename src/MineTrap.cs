/*
 * Runs a mine that explodes when the player enters its trigger radius or, if the timer is on,
 * after a delay. Update checks both each frame, and Explode deals distance-scaled damage, spawns
 * optional effects and destroys the mine, guarded so it runs once.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    public sealed class MineTrap : MonoBehaviour
    {
        [SerializeField] private LayerMask _playerMask;

        [Header("Trigger")]
        [SerializeField] private float _triggerRadius = 1.8f;

        [Header("Explosion")]
        [SerializeField] private float _damageRadius = 3.2f;
        [SerializeField] private int _maxDamage = 40;

        [Header("Timer (optional)")]
        [SerializeField] private bool _useTimer = true;
        [SerializeField] private float _timeToExplode = 8f;

        [Header("VFX")]
        [SerializeField] private ExplosionFx _fxPrefab;

        private float _explodeAt;
        private bool _exploded;
        private bool _armed;

        private void Awake()
        {
            // The delay is floored at 0.1 seconds, so a zero or negative setting still waits
            // briefly.
            _explodeAt = Time.time + Mathf.Max(0.1f, _timeToExplode);
            _armed = true;
        }

        private void Update()
        {
            if (_exploded) return;

            // The flag makes the beep play on the first Update only.
            if (_armed)
            {
                AudioManager.Instance.PlaySfx(SfxId.MineBeep);
                _armed = false;
            }
            // The timer is checked before proximity, so if both hold in one frame the timer path
            // triggers.
            if (_useTimer && Time.time >= _explodeAt)
            {
                Explode();
                return;
            }

            Collider2D hit = Physics2D.OverlapCircle(transform.position, _triggerRadius, _playerMask);
            if (hit != null)
            {
               
                Explode();
            }
        }

        private void Explode()
        {
            if (_exploded) return;
            _exploded = true;

            Collider2D p = Physics2D.OverlapCircle(transform.position, _damageRadius, _playerMask);
            if (p != null && p.TryGetComponent(out Health playerHealth))
            {
                // Linear falloff: with radius 3.2 and 40 max damage, a player 1.6 away gets t =
                // 0.5 and 20 damage; near the edge it rounds to 0 and no damage is applied.
                float t = Mathf.Clamp01(Vector2.Distance(p.transform.position, transform.position) / _damageRadius);
                int finalDmg = Mathf.RoundToInt(Mathf.Lerp(_maxDamage, 0f, t));
                if (finalDmg > 0) playerHealth.TakeDamage(finalDmg);
            }

            if (_fxPrefab != null)
            {
                Instantiate(_fxPrefab, transform.position, Quaternion.identity);
                AudioManager.Instance.PlaySfx(SfxId.Explosion);
            }

            Destroy(gameObject);
        }
    }
}
