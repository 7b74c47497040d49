/*
 * An asset that holds death-effect presets indexed by enemy level, with level 1 at index 0; an
 * empty or missing array yields the default preset.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    [CreateAssetMenu(fileName = "EnemyDeathPresets", menuName = "ItGrows/Enemy Death Presets")]
    public sealed class EnemyDeathPresets : ScriptableObject
    {
        [SerializeField] private EnemyDeathEffect.Preset[] _presetsByLevel;

        public EnemyDeathEffect.Preset Get(int level)
        {
            if (_presetsByLevel == null || _presetsByLevel.Length == 0)
            {
                return EnemyDeathEffect.Preset.Default;
            }

            // Out-of-range levels clamp to the ends: with three presets, level 0 uses index 0 and
            // level 5 uses index 2.
            int idx = Mathf.Clamp(level - 1, 0, _presetsByLevel.Length - 1);
            var p = _presetsByLevel[idx];

            // The preset is a struct copy, so these floors change only the returned value and
            // never the stored array.
            if (p.Duration < 0.05f)
            {
                p.Duration = 0.05f;
            }
            if (p.ShrinkPower < 0.01f)
            {
                p.ShrinkPower = 0.01f;
            }
            if (p.StartPulse < 0f)
            {
                p.StartPulse = 0f;
            }

            return p;
        }
    }
}
