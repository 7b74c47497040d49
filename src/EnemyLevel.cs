/*
 * Stores an enemy's level, set in the inspector or at runtime through SetLevel and read through
 * Level.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    public sealed class EnemyLevel : MonoBehaviour
    {
        [SerializeField, Min(1)] private int _level = 1;

        public int Level => _level;

        public void SetLevel(int level)
        {
            _level = level;
        }
    }
}
