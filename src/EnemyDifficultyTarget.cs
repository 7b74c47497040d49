/*
 * On each enable, scales this enemy's max health by the current difficulty's EnemyHpMul from the
 * DifficultyContext. Without a context or a current definition, Health keeps its own setting.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    [RequireComponent(typeof(Health))]
    public sealed class EnemyDifficultyTarget : MonoBehaviour
    {
        [Header("Base")]
        [Min(1)]
        [SerializeField] private int _baseHp = 10;

        [Header("Difficulty")]
        [SerializeField] private DifficultyContext _context;

        private Health _health;

        private void Awake()
        {
            _health = GetComponent<Health>();
        }

        private void OnEnable()
        {
            var def = _context != null ? _context.Current : null;
            if (def == null)
            {
                return;
            }

            // For example, base 10 × 1.5 gives 15, while a multiplier of 0.04 rounds to 0 and is
            // raised to 1.
            int hp = Mathf.Max(1, Mathf.RoundToInt(_baseHp * def.EnemyHpMul));
            _health.SetMax(hp, true);
        }
    }
}
