/*
 * Turns player level-ups into scene unlocks. It listens to the growth component's level event,
 * looks up that level in a LevelUnlocks asset, then enables the listed components, retunes the
 * weapon's ammo regeneration and shows a toast. The asset, growth component and toast are required
 * and checked in Awake; the weapon and spawner targets are optional and skipped when unassigned.
 * Once one level has been seen, levels skipped by a single large jump are replayed in ascending
 * order.
 */
using System;
using Dravalia.Progression;
using UnityEngine;

namespace Jam.ItGrows.Progression
{
    public sealed class LevelUnlockApplier : MonoBehaviour
    {
        [Header("Data")]
        [SerializeField] private LevelUnlocks _unlocks;

        [Header("Refs")]
        [SerializeField] private PlayerGrowth _growth;
        [SerializeField] private UnlockToastView _toast;

        [Header("Scene Targets")]
        [SerializeField] private WeaponController _weapon;   // сам компонент, не GameObject
        /// <summary>
        /// Spawners are typed as Behaviour, so any component can be unlocked through its enabled
        /// flag.
        /// </summary>
        [SerializeField] private Behaviour _enemySpawner;    // тоже в идеале компонент-класс
        [SerializeField] private Behaviour _medkitSpawner;
        [SerializeField] private Behaviour _mineSpawner;

        /// <summary>
        /// Last level handled; 0 means no event has arrived yet, which turns off the gap catch-up
        /// below.
        /// </summary>
        private int _lastLevel;

        /// <summary>
        /// Fails fast on missing required references before subscribing, so the handler can use
        /// _unlocks and _toast without null checks.
        /// </summary>
        private void Awake()
        {
            if (_unlocks == null)
            {
                throw new ArgumentNullException(nameof(_unlocks));
            }

            if (_growth == null)
            {
                throw new ArgumentNullException(nameof(_growth));
            }

            if (_toast == null)
            {
                throw new ArgumentNullException(nameof(_toast));
            }

            _growth.LevelChanged += OnLevelChanged;
        }

        private void OnDestroy()
        {
            // Awake may have thrown before subscribing, so _growth can still be null here.
            if (_growth != null)
            {
                _growth.LevelChanged -= OnLevelChanged;
            }
        }

        /// <summary>
        /// Public, so it can also be called directly; a repeated or lower level skips catch-up and
        /// simply re-runs that level's entry.
        /// </summary>
        public void OnLevelChanged(int level)
        {
            // One large gain reports only the final level, so the levels it passed are applied
            // first, in order.
            if (_lastLevel > 0 && level > _lastLevel + 1)
            {
                // The recursion walks down to _lastLevel + 1 and then unwinds upward: going from 2
                // to 5 applies 3, then 4, then 5. While _lastLevel is still 0, the first reported
                // level is applied alone.
                OnLevelChanged(level - 1);
            }

            // Set before the lookup, so a level with no entry still counts as reached for the next
            // gap check.
            _lastLevel = level;

            // A level with no entry in the asset is a normal case, not an error.
            if (!_unlocks.TryGet(level, out var entry))
            {
                return; // нет записи — ничего не делаем
            }

            Apply(entry);
        }

        private void Apply(LevelUnlocks.LevelEntry entry)
        {
            ApplyActions(entry.Actions);

            // A multiplier of 0, the default for an entry, means "no change", so entries without
            // weapon tuning keep the current regen rate.
            if (_weapon != null && entry.CooldownRegenMultiplier > 0f)
            {
                _weapon.SetRegenMultiplier(entry.CooldownRegenMultiplier);
            }

            // Blank or whitespace-only messages show no toast.
            if (!string.IsNullOrWhiteSpace(entry.UnlockMessage))
            {
                _toast.Show(entry.UnlockMessage);
            }
        }

        /// <summary>
        /// Actions only ever enable targets, so a later or repeated entry cannot undo an earlier
        /// unlock.
        /// </summary>
        private void ApplyActions(LevelUnlocks.UnlockAction[] actions)
        {
            if (actions == null || actions.Length == 0)
            {
                return;
            }

            for (var i = 0; i < actions.Length; i++)
            {
                // Enum values without a case match nothing here and are ignored.
                switch (actions[i])
                {
                    case LevelUnlocks.UnlockAction.EnableWeapon:
                        if (_weapon != null)
                        {
                            _weapon.enabled = true;
                        }
                        break;

                    case LevelUnlocks.UnlockAction.EnableEnemySpawner:
                        if (_enemySpawner != null)
                        {
                            _enemySpawner.enabled = true;
                        }
                        break;

                    case LevelUnlocks.UnlockAction.EnableMedkitSpawner:
                        if (_medkitSpawner != null)
                        {
                            _medkitSpawner.enabled = true;
                        }
                        break;

                    case LevelUnlocks.UnlockAction.EnableMineSpawner:
                        if (_mineSpawner != null)
                        {
                            _mineSpawner.enabled = true;
                        }
                        break;
                }
            }
        }
    }
}
