/*
 * Turns the pause input action into a plain TogglePause event. The action is enabled and hooked
 * while this component is enabled, and unhooked and disabled when it is disabled. Nothing happens
 * if no action is assigned.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Jam.ItGrows
{
    public sealed class PauseInput : MonoBehaviour
    {
        [SerializeField] private InputActionReference _togglePause;

        public event Action TogglePause;

        private void OnEnable()
        {
            if (_togglePause == null || _togglePause.action == null) return;
            _togglePause.action.Enable();
            _togglePause.action.performed += OnToggle;
        }

        private void OnDisable()
        {
            if (_togglePause == null || _togglePause.action == null) return;
            _togglePause.action.performed -= OnToggle;
            _togglePause.action.Disable();
        }

        private void OnToggle(InputAction.CallbackContext _)
        {
            TogglePause?.Invoke();
        }
    }
}
