/*
 * Moves a 2D rigidbody toward a target velocity taken from move input events, changing velocity by
 * at most a fixed acceleration per physics step.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    [RequireComponent(typeof(Rigidbody2D))]
    public sealed class PlayerController2D : MonoBehaviour
    {
        [Header("Move")]
        [SerializeField] private float _maxSpeed = 6f;
        [SerializeField] private float _acceleration = 28f;

        [Header("Refs")]
        [SerializeField] private PlayerMoveInput _input;

        private Rigidbody2D _rb;
        private Vector2 _move;

        private void Awake()
        {
            _rb = GetComponent<Rigidbody2D>();
        }

        private void OnEnable()
        {
            if (_input != null)
                _input.MoveChanged += OnMoveChanged;
        }

        private void OnDisable()
        {
            if (_input != null)
                _input.MoveChanged -= OnMoveChanged;
        }

        private void FixedUpdate()
        {
            // Input magnitude scales speed, so a half-tilted stick targets half of _maxSpeed.
            Vector2 target = _move * _maxSpeed;
            // Example: at 28 units/s² and a 0.02 s step, velocity changes by at most 0.56 per
            // step, reaching 6 from rest in 11 steps; releasing input slows it at the same rate.
            _rb.linearVelocity = Vector2.MoveTowards(_rb.linearVelocity, target, _acceleration * Time.fixedDeltaTime);
        }

        private void OnMoveChanged(Vector2 move)
        {
            _move = move;
        }

        public void SetMoveTuning(float maxSpeed, float acceleration)
        {
            // Negative values are floored at 0.
            _maxSpeed = Mathf.Max(0f, maxSpeed);
            _acceleration = Mathf.Max(0f, acceleration);
        }
    }
}
