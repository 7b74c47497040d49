/*
 * Indexes the assigned difficulty definitions by Id in Awake, so that Get can find one by its
 * string id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jam.ItGrows
{
    public sealed class DifficultyCatalog : MonoBehaviour
    {
        [SerializeField] private DifficultyDefinition[] _all;

        private readonly Dictionary<string, DifficultyDefinition> _map = new Dictionary<string, DifficultyDefinition>();

        private void Awake()
        {
            _map.Clear();

            if (_all == null) return;

            for (int i = 0; i < _all.Length; i++)
            {
                var d = _all[i];
                if (d == null) continue;
                if (string.IsNullOrWhiteSpace(d.Id)) continue;

                // Indexer assignment means a duplicate Id keeps the later entry instead of
                // throwing. The lookup is case-sensitive.
                _map[d.Id] = d;
            }
        }

        public DifficultyDefinition Get(string id)
        {
            // A blank or unknown id returns null, and so does any lookup made before Awake has
            // filled the map.
            if (string.IsNullOrWhiteSpace(id)) return null;
            return _map.TryGetValue(id, out var d) ? d : null;
        }
    }
}
