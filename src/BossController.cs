/*
 * Drives a boss that creeps toward the player in short bursts until the player's growth reaches a
 * threshold, then chases nonstop with its attack on and its aura off. Init must run first, because
 * Update and FixedUpdate return early while the growth reference is null. The phase is checked in
 * Update, and movement is applied in FixedUpdate through the Rigidbody2D velocity. When the Health
 * component reports death, OnDied clears the shared boss registry, switches off the attack, aura
 * and colliders, raises Died and disables this component.
 */
using System;
using UnityEngine;

namespace Jam.ItGrows
{
    [RequireComponent(typeof(Rigidbody2D))]
    public sealed class BossController : MonoBehaviour
    {
        [Header("Refs")]
        [SerializeField] private Health _health;
        [SerializeField] private BossAura _aura;
        [SerializeField] private BossAttack _attack;

        [Header("Move Passive")]
        [SerializeField] private float _passiveApproachSpeed = 1.2f;
        [SerializeField] private float _passiveApproachDuration = 0.7f;
        [SerializeField] private float _passiveApproachInterval = 2.2f;

        [Header("Move Awakened")]
        [SerializeField] private float _awakenedSpeed = 1.8f;

        [Header("Awaken Rule")]
        [SerializeField, Range(0f, 1f)] private float _requiredGrowth01 = 0.5f;

        public event Action Died;

        private Rigidbody2D _rb;
        private PlayerGrowth _growth;
        private Health _playerHealth;

        private BossPhase _phase;
        private float _nextApproachTime;
        private float _approachEndTime;
        private bool _isDead;

        public Health Health => _health;

        private void Awake()
        {
            _rb = GetComponent<Rigidbody2D>();
            if (_health == null)
                _health = GetComponent<Health>();
        }

        public void Init(PlayerGrowth growth, Health playerHealth)
        {
            _growth = growth;
            _playerHealth = playerHealth;
            _phase = BossPhase.Passive;
            // The first passive lunge starts one full interval after Init, not at once.
            _nextApproachTime = Time.time + _passiveApproachInterval;

            if (_aura != null)
                _aura.Init(_growth, _playerHealth, _requiredGrowth01);

            if (_attack != null)
            {
                // The growth's transform becomes the attack target, so a null growth fails here.
                _attack.Init(_growth.transform, _playerHealth);
                // The attack stays off during the passive phase, and Awaken turns it on.
                _attack.SetEnabled(false);
            }
        }

        private void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable keeps one handler per enable. OnDied
            // disables the component, which also removes the subscription.
            if (_health != null) _health.Died += OnDied;
        }

        private void OnDisable()
        {
            if (_health != null) _health.Died -= OnDied;
        }

        private void Update()
        {
            if (_isDead || _growth == null) return;

            if (_phase == BossPhase.Passive && _growth.Growth01 >= _requiredGrowth01)
                Awaken();
        }

        private void FixedUpdate()
        {
            if (_isDead || _growth == null) return;

            var dir = (Vector2)(_growth.transform.position - transform.position);
            // Zero when the boss sits on the player, so velocity never gets a NaN from normalizing
            // a zero vector.
            var direction = dir.sqrMagnitude > 0.0001f ? dir.normalized : Vector2.zero;

            if (_phase == BossPhase.Passive)
            {
                // With interval 2.2 and duration 0.7, a lunge starts at t, runs until t+0.7, and
                // the next begins at t+2.2. The next start is measured from the lunge's start, not
                // its end.
                if (Time.time >= _nextApproachTime)
                {
                    _approachEndTime = Time.time + _passiveApproachDuration;
                    _nextApproachTime = Time.time + _passiveApproachInterval;
                }

                // Outside a lunge the velocity is set to zero every physics step, so the boss
                // stops instead of drifting.
                _rb.linearVelocity =
                    Time.time <= _approachEndTime ? direction * _passiveApproachSpeed : Vector2.zero;
            }
            else
            {
                _rb.linearVelocity = direction * _awakenedSpeed;
            }
        }

        private void Awaken()
        {
            _phase = BossPhase.Awakened;

            var a = AudioManager.Instance;
            if (a != null) a.PlaySfx(SfxId.BossAwaken);

            if (_aura != null)
                _aura.SetEnabled(false);

            if (_attack != null)
                _attack.SetEnabled(true);
        }

        private void OnDied()
        {
            // Guards against a second Died notification running the teardown twice.
            if (_isDead) return;
            _isDead = true;

            // Clears the static registry entry whatever transform it currently holds.
            BossRegistry.Clear();

            if (_attack != null) _attack.SetEnabled(false);
            if (_aura != null) _aura.SetEnabled(false);

            if (_rb != null) _rb.linearVelocity = Vector2.zero;

            // Colliders on children are switched off as well, so a dead boss no longer blocks or
            // triggers contacts.
            var cols = GetComponentsInChildren<Collider2D>();
            for (int i = 0; i < cols.Length; i++)
                if (cols[i] != null) cols[i].enabled = false;

            // Subscribers run before this component disables itself.
            Died?.Invoke();
            enabled = false;
        }

        private enum BossPhase { Passive, Awakened }
    }
}
