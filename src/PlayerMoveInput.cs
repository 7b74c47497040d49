using System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Jam.ItGrows
{
    /// <summary>
    /// Turns the move action into a plain MoveChanged event.
    /// </summary>
    public sealed class PlayerMoveInput : MonoBehaviour
    {
        [SerializeField] private InputActionReference _move;

        public event Action<Vector2> MoveChanged;

        private void OnEnable()
        {
            if (_move == null || _move.action == null) return;
            // Enabled here, since it may not be enabled by any action map elsewhere.
            _move.action.Enable();
            _move.action.performed += OnMove;
            _move.action.canceled += OnMove;
        }

        private void OnDisable()
        {
            if (_move == null || _move.action == null) return;
            _move.action.performed -= OnMove;
            _move.action.canceled -= OnMove;
            _move.action.Disable();
        }

        private void OnMove(InputAction.CallbackContext ctx)
        {
            // Canceled reads back zero, so letting go stops the player.
            MoveChanged?.Invoke(ctx.ReadValue<Vector2>());
        }
    }
}
