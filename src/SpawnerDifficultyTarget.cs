/*
 * Holds the spawn interval, which is reset to the base value in Awake and divided by the
 * difficulty's SpawnRateMul in Apply.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    public sealed class SpawnerDifficultyTarget : MonoBehaviour
    {
        [Header("Base")]
        [Min(0.05f)]
        [SerializeField] private float _baseInterval = 1.5f;

        [Header("Runtime")]
        [SerializeField] private float _interval;

        public float Interval => _interval;

        private void Awake()
        {
            _interval = _baseInterval;
        }

        public void Apply(DifficultyDefinition def)
        {
            // A multiplier of 2 turns 1.5 s into 0.75 s, and results are floored at 0.05 s.
            _interval = Mathf.Max(0.05f, _baseInterval / def.SpawnRateMul);
        }
    }
}
