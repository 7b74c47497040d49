// Stand-in for Unity's UnityEngine.Events.UnityEvent: a plain list of runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        // Runtime listeners are not serialized, so a copied event starts with none, as in Unity.
        [NonSerialized] private List<Action> _calls;

        public void AddListener(Action call)
        {
            (_calls ??= new List<Action>()).Add(call);
        }

        public void RemoveListener(Action call)
        {
            _calls?.Remove(call);
        }

        public void Invoke()
        {
            if (_calls == null)
            {
                return;
            }

            // A copy, so listeners may add or remove listeners while being called.
            foreach (var call in _calls.ToArray())
            {
                call();
            }
        }
    }
}
