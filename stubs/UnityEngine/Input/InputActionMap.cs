// Stand-in for the Input System's InputActionMap: a named set of actions enabled and disabled together.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public sealed class InputActionMap
    {
        private readonly List<InputAction> _actions = new List<InputAction>();

        public InputActionMap(string name = null)
        {
            this.name = name;
        }

        public string name { get; }

        public IReadOnlyList<InputAction> actions
        {
            get { return _actions; }
        }

        /// <summary>True when any of its actions is enabled, as in the Input System.</summary>
        public bool enabled
        {
            get { return _actions.Exists(a => a.enabled); }
        }

        public InputAction AddAction(string name, InputActionType type = default)
        {
            var action = new InputAction(name, type);
            _actions.Add(action);
            return action;
        }

        public InputAction FindAction(string actionNameOrId)
        {
            return _actions.Find(a => string.Equals(a.name, actionNameOrId, StringComparison.OrdinalIgnoreCase));
        }

        public void Enable()
        {
            foreach (var action in _actions)
            {
                action.Enable();
            }
        }

        public void Disable()
        {
            foreach (var action in _actions)
            {
                action.Disable();
            }
        }
    }
}
