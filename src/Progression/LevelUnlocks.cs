/*
 * Asset that maps player levels to unlock entries: components to enable, an optional weapon regen
 * multiplier and a toast message.
 */
using UnityEngine;

namespace Jam.ItGrows.Progression
{
    [CreateAssetMenu(menuName = "ItGrows/Progression/Level Unlocks", fileName = "LevelUnlocks")]
    public sealed class LevelUnlocks : ScriptableObject
    {
        /// <summary>
        /// Each value maps to one serialized target on the applier; Unity stores enums as integers,
        /// so reordering values changes what saved assets mean.
        /// </summary>
        public enum UnlockAction
        {
            EnableWeapon,
            EnableEnemySpawner,
            EnableMedkitSpawner,
            EnableMineSpawner
        }

        [System.Serializable]
        public struct LevelEntry
        {
            public int Level;

            [Header("What to unlock")]
            public UnlockAction[] Actions;

            [Header("Weapon tuning")]
            [Min(0f)]
            public float CooldownRegenMultiplier;

            [Header("UI Message")]
            [TextArea]
            public string UnlockMessage;
        }

        [SerializeField] private LevelEntry[] _levels;

        /// <summary>
        /// Linear scan that returns the first entry whose Level matches, so later duplicates are
        /// never used; on no match, entry is default and the result is false.
        /// </summary>
        public bool TryGet(int level, out LevelEntry entry)
        {
            for (var i = 0; i < _levels.Length; i++)
            {
                if (_levels[i].Level == level)
                {
                    entry = _levels[i];
                    return true;
                }
            }

            entry = default;
            return false;
        }
    }
}
