/*
 * Inspector-configured table that unlocks a feature by id. It enables the entry's component and
 * activates its GameObject, and either of these may be left empty. Apply acts only on the first
 * entry whose id matches; an id with no entry is ignored.
 */
using UnityEngine;

namespace Jam.ItGrows.Progression
{
    public sealed class UnlockRegistry : MonoBehaviour
    {
        [System.Serializable]
        private struct Entry
        {
            public UnlockId Id;
            public Behaviour Behaviour;
            public GameObject GameObject;
        }

        [SerializeField] private Entry[] _entries;

        public void Apply(UnlockId id)
        {
            for (var i = 0; i < _entries.Length; i++)
            {
                if (_entries[i].Id == id)
                {
                    if (_entries[i].Behaviour != null)
                    {
                        _entries[i].Behaviour.enabled = true;
                    }

                    if (_entries[i].GameObject != null)
                    {
                        _entries[i].GameObject.SetActive(true);
                    }

                    // Returning here means later entries with the same id are never applied.
                    return;
                }
            }
        }
    }
}
