/*
 * Component that keeps the current difficulty in memory. Set rejects null, and Current stays null
 * until Set is called.
 */
using System;
using UnityEngine;

namespace Jam.ItGrows
{
    public sealed class DifficultyService : MonoBehaviour
    {
        public DifficultyDefinition Current { get; private set; }

        public void Set(DifficultyDefinition def)
        {
            Current = def ?? throw new ArgumentNullException(nameof(def));
        }
    }
}
