/*
 * When Apply is called, sets the player's max health to _baseHp times the difficulty's
 * PlayerHpMul, rounded and at least 1.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    [RequireComponent(typeof(Health))]
    public sealed class PlayerDifficultyTarget : MonoBehaviour
    {
        [Header("Base")]
        [Min(1)]
        [SerializeField] private int _baseHp = 100;

        private Health _health;

        private void Awake()
        {
            _health = GetComponent<Health>();
        }

        public void Apply(DifficultyDefinition def)
        {
            // Returns silently for a null definition, or if Apply runs before Awake. For example,
            // 100 × 0.75 gives 75.
            if (def == null || _health == null)
            {
                return;
            }

            int hp = Mathf.Max(1, Mathf.RoundToInt(_baseHp * def.PlayerHpMul));
            _health.SetMax(hp, true);
        }
    }
}
