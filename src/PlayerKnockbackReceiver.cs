using UnityEngine;

namespace Jam.ItGrows
{
    /// <summary>
    /// Pushes the player away from a hit; PlayerController2D then eases the velocity back.
    /// </summary>
    [RequireComponent(typeof(Rigidbody2D))]
    public sealed class PlayerKnockbackReceiver : MonoBehaviour
    {
        [SerializeField] private float _speed = 8f;

        private Rigidbody2D _rb;

        private void Awake()
        {
            _rb = GetComponent<Rigidbody2D>();
        }

        public void ApplyFrom(Vector3 source)
        {
            Vector2 away = transform.position - source;
            // When the centres coincide there is no direction, so the push goes straight up.
            away = away.sqrMagnitude > 0.0001f ? away.normalized : Vector2.up;
            // Replaced, not added, so the push speed is exact whatever the player was doing.
            _rb.linearVelocity = away * _speed;
        }
    }
}
