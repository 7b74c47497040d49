/*
 * When a 2D trigger is entered by a collider that has Health, the pickup heals it, plays a sound
 * and destroys itself; the pickup is used up even if the target is full or dead.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    public sealed class HealthPickup : MonoBehaviour
    {
        [SerializeField] private int _healAmount = 30;

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (!other.TryGetComponent(out Health health))
            {
                return;
            }

            health.Heal(_healAmount);
            AudioManager.Instance.PlaySfx(SfxId.PickupHealth);
            Destroy(gameObject);
        }
    }
}
