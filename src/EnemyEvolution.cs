using UnityEngine;

namespace Jam.ItGrows
{
    /// <summary>
    /// Raises the enemy's level by one at a fixed period while enabled, up to a maximum.
    /// </summary>
    [RequireComponent(typeof(EnemyLevel))]
    public sealed class EnemyEvolution : MonoBehaviour
    {
        [Header("Evolution")]
        [SerializeField, Min(0.01f)] private float _secondsPerLevel = 10f;
        [SerializeField, Min(1)] private int _maxLevel = 3;

        private EnemyLevel _level;
        private float _timer;

        private void Awake()
        {
            _level = GetComponent<EnemyLevel>();
        }

        private void Update()
        {
            if (_level.Level >= _maxLevel) return;

            // Scaled time, and only while enabled, so pausing or the win freeze stops evolution.
            _timer += Time.deltaTime;
            if (_timer < _secondsPerLevel) return;

            _timer -= _secondsPerLevel;
            _level.SetLevel(_level.Level + 1);
        }
    }
}
