/*
 * Gives its experience value to a player growth component that touches this trigger, plays a
 * pickup sound when audio exists, and destroys itself.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    [RequireComponent(typeof(Collider2D))]
    [RequireComponent(typeof(SpriteRenderer))]
    public sealed class NutrientPickup : MonoBehaviour
    {
        [SerializeField] private float _xpValue = 1f;
        private SpriteRenderer _sr;

        private void Awake()
        {
            _sr = GetComponent<SpriteRenderer>();
        }

        /// <summary>
        /// Reset runs in the editor when the component is added, marking the collider as a trigger
        /// so OnTriggerEnter2D fires.
        /// </summary>
        private void Reset()
        {
            GetComponent<Collider2D>().isTrigger = true;
        }

        public void Setup(Sprite sprite, float xpValue)
        {
            if (sprite != null) _sr.sprite = sprite;
            // Negative values are stored as 0.
            _xpValue = Mathf.Max(0f, xpValue);
            Debug.Log(xpValue);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (!other.TryGetComponent(out PlayerGrowth growth)) return;
            growth.AddXp(_xpValue);

            var audio = AudioManager.Instance;
            if (audio != null)
                audio.PlaySfx(SfxId.PickupGrowth);

            Destroy(gameObject);
        }
    }
}
