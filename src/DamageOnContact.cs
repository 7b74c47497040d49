/*
 * Damages the player while a collision persists, at most once per cooldown. After a hit it
 * triggers invulnerability and, optionally, knockback away from this object.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    public sealed class DamageOnContact : MonoBehaviour
    {
        [SerializeField] private int _damage = 20;
        [SerializeField] private float _cooldown = 0.35f;

        [Header("Knockback")]
        [SerializeField] private bool _applyKnockback = true;

        private float _nextTime;

        private void OnCollisionStay2D(Collision2D collision)
        {
            if (Time.time < _nextTime) return;

            // Only colliders carrying PlayerDamageReceiver are treated as the player. The damage
            // itself goes through IDamageable on the same collider.
            if (!collision.collider.TryGetComponent<PlayerDamageReceiver>(out var receiver))
                return;

            if (collision.collider.TryGetComponent<PlayerInvulnerability>(out var inv) && inv.IsActive)
                return;

            if (!collision.collider.TryGetComponent<IDamageable>(out var damageable))
                return;

            damageable.TakeDamage(_damage);

            // inv can be non-null here only if it was inactive at the check above.
            if (inv != null)
                inv.Trigger();

            if (_applyKnockback &&
                collision.collider.TryGetComponent<PlayerKnockbackReceiver>(out var kb))
            {
                kb.ApplyFrom(transform.position);
            }

            // The cooldown starts only after a hit lands. With 0.35, no collider is damaged again
            // by this object until 0.35 s later.
            _nextTime = Time.time + _cooldown;
        }
    }
}
