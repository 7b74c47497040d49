/*
 * Data asset for one difficulty: an id for lookup, a display name, and multipliers for enemy
 * health, enemy damage, spawn rate, player health and experience.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    [CreateAssetMenu(menuName = "ItGrows/Difficulty Definition", fileName = "DifficultyDefinition")]
    public sealed class DifficultyDefinition : ScriptableObject
    {
        [Header("Meta")]
        [SerializeField] private string _id = "normal";
        [SerializeField] private string _displayName = "Normal";

        [Header("Multipliers")]
        [Min(0.1f)] [SerializeField] private float _enemyHpMul = 1f;
        [Min(0.1f)] [SerializeField] private float _enemyDamageMul = 1f;
        [Min(0.1f)] [SerializeField] private float _spawnRateMul = 1f;

        [Min(0.1f)] [SerializeField] private float _playerHpMul = 1f;
        [Min(0.1f)] [SerializeField] private float _xpMul = 1f;

        public string Id => _id;
        public string DisplayName => _displayName;

        public float EnemyHpMul => _enemyHpMul;
        public float EnemyDamageMul => _enemyDamageMul;
        public float SpawnRateMul => _spawnRateMul;

        public float PlayerHpMul => _playerHpMul;
        public float XpMul => _xpMul;
    }
}
