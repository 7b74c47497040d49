/*
 * Wraps three Input System actions for the weapon. Fire and auto-aim are polled as held state,
 * while the aim action's callbacks keep a cached screen position. Each action is enabled and
 * subscribed in OnEnable, then unsubscribed and disabled in OnDisable. Unassigned references are
 * skipped throughout, and fire callbacks also raise FirePressed.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Jam.ItGrows
{
    public sealed class WeaponInput : MonoBehaviour
    {
        public event Action FirePressed;

        [Header("Actions")]
        [SerializeField] private InputActionReference _fire;
        [SerializeField] private InputActionReference _autoAim;
        [SerializeField] private InputActionReference _aimScreenPosition;

        /// <summary>
        /// Updated from aim callbacks and seeded in OnEnable.
        /// </summary>
        public Vector2 AimScreenPosition { get; private set; }

        public bool IsFireHeld
        {
            get { return IsPressed(_fire); }
        }

        public bool IsAutoAimHeld
        {
            get { return IsPressed(_autoAim); }
        }

        private void OnEnable()
        {
            EnableAction(_fire, OnFire);
            EnableAction(_autoAim, OnAutoAimChanged);
            EnableAction(_aimScreenPosition, OnAimChanged);

            // Reads the current value so the position is valid before the pointer first moves.
            if (_aimScreenPosition != null && _aimScreenPosition.action != null)
            {
                AimScreenPosition = _aimScreenPosition.action.ReadValue<Vector2>();
            }
        }

        private void OnDisable()
        {
            DisableAction(_fire, OnFire);
            DisableAction(_autoAim, OnAutoAimChanged);
            DisableAction(_aimScreenPosition, OnAimChanged);
        }

        /// <summary>
        /// An unassigned reference or action counts as not pressed.
        /// </summary>
        private static bool IsPressed(InputActionReference actionRef)
        {
            if (actionRef == null || actionRef.action == null)
            {
                return false;
            }

            return actionRef.action.IsPressed();
        }

        private void EnableAction(InputActionReference actionRef, Action<InputAction.CallbackContext> handler)
        {
            if (actionRef == null || actionRef.action == null)
            {
                return;
            }

            // Each handler is attached to both performed and canceled, so it runs when the action
            // starts and when it ends.
            actionRef.action.Enable();
            actionRef.action.performed += handler;
            actionRef.action.canceled += handler;
        }

        private void DisableAction(InputActionReference actionRef, Action<InputAction.CallbackContext> handler)
        {
            if (actionRef == null || actionRef.action == null)
            {
                return;
            }

            actionRef.action.performed -= handler;
            actionRef.action.canceled -= handler;
            // Disable acts on the action inside the shared asset, so anything else using that same
            // action is affected too.
            actionRef.action.Disable();
        }

        private void OnFire(InputAction.CallbackContext _)
        {
            FirePressed?.Invoke();
        }

        private void OnAutoAimChanged(InputAction.CallbackContext _)
        {
        }

        private void OnAimChanged(InputAction.CallbackContext ctx)
        {
            // Aim callbacks overwrite the cached position with the action's current Vector2.
            AimScreenPosition = ctx.ReadValue<Vector2>();
        }
    }
}
