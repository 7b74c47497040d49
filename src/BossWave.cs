/*
 * An expanding, spinning ring that damages the player at most once. Init stores the player's
 * health and invulnerability and sets the start radius and expiry time. Each Update grows the
 * radius, scales the whole transform so the trigger collider matches that radius, spins it, and
 * destroys the object once its lifetime ends. A trigger contact deals damage only if the player is
 * alive, not invulnerable, and on a layer in the player mask.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    [RequireComponent(typeof(CircleCollider2D))]
    public sealed class BossWave : MonoBehaviour
    {
        [Header("Wave")]
        [SerializeField] private float _startRadius = 0.6f;
        [SerializeField] private float _expandSpeed = 6.5f;
        [SerializeField] private float _lifeTime = 1.2f;

        [Header("Rotation")]
        [SerializeField] private float _rotateSpeedDegPerSec = 900f; // скорость в град/сек

        [Header("Damage")]
        [SerializeField] private int _damage = 20;
        [SerializeField] private LayerMask _playerMask;

        private Transform _player;
        private Health _playerHealth;
        private PlayerInvulnerability _invuln;

        private CircleCollider2D _collider;
        private Vector3 _baseLocalScale;
        private float _baseColliderRadius;

        private float _radius;
        private float _dieTime;
        private bool _hit;

        private void Awake()
        {
            _collider = GetComponent<CircleCollider2D>();
            _collider.isTrigger = true;

            _baseLocalScale = transform.localScale;
            // Clamped above zero so the scale ratio never divides by zero.
            _baseColliderRadius = Mathf.Max(0.0001f, _collider.radius);
        }

        public void Init(Transform player, Health playerHealth)
        {
            _player = player;
            _playerHealth = playerHealth;
            _invuln = player != null ? player.GetComponent<PlayerInvulnerability>() : null;

            _radius = _startRadius;
            _dieTime = Time.time + _lifeTime;

            ApplyRadiusToScale();
        }

        private void Update()
        {
            // увеличиваем радиус
            _radius += _expandSpeed * Time.deltaTime;

            // увеличиваем коллайдер и спрайт (единым scale)
            ApplyRadiusToScale();

            // крутим каждый кадр на фиксированную скорость (градусы в секунду)
            if (_rotateSpeedDegPerSec != 0f)
                transform.Rotate(0f, 0f, _rotateSpeedDegPerSec * Time.deltaTime, Space.Self);

            if (Time.time >= _dieTime)
                Destroy(gameObject);
        }

        private void ApplyRadiusToScale()
        {
            // With a collider radius of 0.5 and a unit base scale, a radius of 0.6 gives scale
            // 1.2. With the defaults, after 1.2 s the radius is about 0.6 + 6.5 * 1.2 = 8.4.
            float scaleRatio = _radius / _baseColliderRadius;
            transform.localScale = _baseLocalScale * scaleRatio;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (_hit) return;

            if (_playerHealth == null || !_playerHealth.IsAlive) return;
            if (_invuln != null && _invuln.IsActive) return;

            // Tests the other object's layer bit against the mask. Layer 8, for example, checks
            // bit value 256.
            if ((_playerMask.value & (1 << other.gameObject.layer)) == 0)
                return;

            _playerHealth.TakeDamage(_damage);
            if (_invuln != null) _invuln.Trigger();
            // _hit latches after the first hit, so one wave damages only once.
            _hit = true;
        }
    }
}
