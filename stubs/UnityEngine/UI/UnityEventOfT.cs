// Stand-in for Unity's UnityEngine.Events.UnityEvent<T0>: a plain list of runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent<T0>
    {
        // Runtime listeners are not serialized, so a copied event starts with none, as in Unity.
        [NonSerialized] private List<Action<T0>> _calls;

        public void AddListener(Action<T0> call)
        {
            (_calls ??= new List<Action<T0>>()).Add(call);
        }

        public void RemoveListener(Action<T0> call)
        {
            _calls?.Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            if (_calls == null)
            {
                return;
            }

            // A copy, so listeners may add or remove listeners while being called.
            foreach (var call in _calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
