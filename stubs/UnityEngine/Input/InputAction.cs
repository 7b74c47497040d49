// Stand-in for the Input System's InputAction: a value the host sets, with performed and canceled callbacks.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    /// <summary>A value action checks its initial state when enabled; a button waits for a change.</summary>
    public enum InputActionType
    {
        Value,
        Button
    }

    public class InputAction
    {
        /// <summary>What a callback receives: the action's value when the callback was raised.</summary>
        public struct CallbackContext
        {
            private readonly Vector2 _value;

            internal CallbackContext(Vector2 value)
            {
                _value = value;
            }

            public TValue ReadValue<TValue>() where TValue : struct
            {
                return Read<TValue>(_value);
            }
        }

        // Every value is kept as a Vector2: a button is (1, 0) or (0, 0), a float is (x, 0).
        private Vector2 _value;
        private bool _inProgress;

        // Value actions enabled since the last input update.
        private static readonly List<InputAction> initialStateChecks = new List<InputAction>();

        public InputAction(string name = null, InputActionType type = default)
        {
            this.name = name;
            this.type = type;
        }

        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public string name { get; }

        public InputActionType type { get; }

        public bool enabled { get; private set; }

        public void Enable()
        {
            if (enabled)
            {
                return;
            }

            enabled = true;
            if (type == InputActionType.Value)
            {
                initialStateChecks.Add(this);
            }
        }

        /// <summary>
        /// The input update, before the frame's scripts: a value action enabled since the last one whose value is
        /// already off its default raises performed, so a held stick or pointer counts without a change.
        /// </summary>
        internal static void RunInitialStateChecks()
        {
            var actions = initialStateChecks.ToArray();
            initialStateChecks.Clear();
            foreach (var action in actions)
            {
                if (action.enabled && !action._inProgress && action._value != Vector2.zero)
                {
                    action._inProgress = true;
                    action.performed?.Invoke(new CallbackContext(action._value));
                }
            }
        }

        /// <summary>An action disabled while in progress is canceled first, as in the Input System.</summary>
        public void Disable()
        {
            if (!enabled)
            {
                return;
            }

            enabled = false;
            if (_inProgress)
            {
                _inProgress = false;
                canceled?.Invoke(new CallbackContext(Vector2.zero));
            }
        }

        /// <summary>Reads the value (Vector2 or float; a button reads 1 or 0); default while disabled.</summary>
        public TValue ReadValue<TValue>() where TValue : struct
        {
            return Read<TValue>(enabled ? _value : Vector2.zero);
        }

        /// <summary>True when enabled and the value's magnitude reaches the default press point 0.5.</summary>
        public bool IsPressed()
        {
            return enabled && _value.magnitude >= 0.5f;
        }

        /// <summary>
        /// The host's input: a bool (pressed or released), a float or a Vector2. The value is kept; an
        /// enabled action raises performed when it changes to a non-default value, and canceled when it
        /// returns to the default.
        /// </summary>
        public void SetValue(object value)
        {
            Vector2 next;
            if (value is Vector2 vector)
            {
                next = vector;
            }
            else if (value is bool pressed)
            {
                next = new Vector2(pressed ? 1f : 0f, 0f);
            }
            else
            {
                next = new Vector2(Convert.ToSingle(value), 0f);
            }

            if (next == _value)
            {
                return;
            }

            _value = next;
            if (!enabled)
            {
                return;
            }

            if (next != Vector2.zero)
            {
                _inProgress = true;
                performed?.Invoke(new CallbackContext(next));
            }
            else if (_inProgress)
            {
                _inProgress = false;
                canceled?.Invoke(new CallbackContext(next));
            }
        }

        private static TValue Read<TValue>(Vector2 value) where TValue : struct
        {
            if (typeof(TValue) == typeof(Vector2))
            {
                return (TValue)(object)value;
            }

            if (typeof(TValue) == typeof(float))
            {
                return (TValue)(object)value.x;
            }

            throw new InvalidOperationException($"The stand-in reads only Vector2 and float values, not {typeof(TValue).Name}.");
        }
    }
}
