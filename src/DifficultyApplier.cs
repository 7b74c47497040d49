/*
 * Pushes one difficulty definition to the shared context asset, to every assigned spawner target
 * and to the player target, in that order.
 */
using System;
using UnityEngine;

namespace Jam.ItGrows
{
    public sealed class DifficultyApplier : MonoBehaviour
    {
        [Header("State")]
        [SerializeField] private DifficultyContext _context;

        [Header("Targets")]
        [SerializeField] private SpawnerDifficultyTarget[] _spawners;
        [SerializeField] private PlayerDifficultyTarget _player;

        public void ApplyNow(DifficultyDefinition def)
        {
            // A null definition throws before any target is touched.
            if (def == null) throw new ArgumentNullException(nameof(def));

            if (_context != null)
                _context.Set(def);

            if (_spawners != null)
            {
                for (int i = 0; i < _spawners.Length; i++)
                {
                    var s = _spawners[i];
                    // Null entries in the array are skipped.
                    if (s != null)
                        s.Apply(def);
                }
            }

            if (_player != null)
                _player.Apply(def);
        }
    }
}
