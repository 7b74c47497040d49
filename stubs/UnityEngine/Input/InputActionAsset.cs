// Stand-in for the Input System's InputActionAsset: an asset holding named action maps.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject
    {
        private readonly List<InputActionMap> _maps = new List<InputActionMap>();

        /// <summary>An extension method in the Input System; an instance method here.</summary>
        public InputActionMap AddActionMap(string name)
        {
            var map = new InputActionMap(name);
            _maps.Add(map);
            return map;
        }

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            var map = _maps.Find(m => string.Equals(m.name, nameOrId, StringComparison.OrdinalIgnoreCase));
            if (map == null && throwIfNotFound)
            {
                throw new ArgumentException($"Cannot find action map '{nameOrId}' in '{name}'", nameof(nameOrId));
            }

            return map;
        }
    }
}
