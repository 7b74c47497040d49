/*
 * An asset that holds the currently selected difficulty, so that anything referencing the asset
 * can read it.
 */
using System;
using UnityEngine;

namespace Jam.ItGrows
{
    [CreateAssetMenu(menuName = "ItGrows/Difficulty Context", fileName = "DifficultyContext")]
    public sealed class DifficultyContext : ScriptableObject
    {
        [SerializeField] private DifficultyDefinition _current;

        public DifficultyDefinition Current => _current;

        public void Set(DifficultyDefinition def)
        {
            // Null is rejected here, but Current stays whatever the asset was saved with until Set
            // is first called.
            _current = def ?? throw new ArgumentNullException(nameof(def));
        }
    }
}
