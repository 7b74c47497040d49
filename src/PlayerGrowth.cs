/*
 * Tracks a level and leftover XP, raised through AddXp or AddGrowth01, and derives overall growth
 * and progress within the current level, both from 0 to 1. Update polls these derived values each
 * frame, compares them with cached copies and raises GrowthChanged, LevelChanged or
 * LevelProgressChanged only when one differs. Awake clamps the serialized values and seeds the
 * caches, and Start sends the starting values once to listeners already subscribed. Update also
 * eases the object's x/y scale toward a target taken from growth.
 */
using System;
using UnityEngine;

namespace Jam.ItGrows
{
    public sealed class PlayerGrowth : MonoBehaviour
    {
        [Header("Levels")]
        [SerializeField, Min(2)] private int _maxLevel = 10;
        [SerializeField, Range(1, 100)] private int _level = 1;

        [Header("XP Curve")]
        [SerializeField, Min(0.01f)] private float _baseXpToNext = 1f;
        [SerializeField, Min(1f)] private float _xpGrowthFactor = 1.35f;
        [SerializeField, Min(0f)] private float _xp = 0f;

        [Header("Visual")]
        [SerializeField, Min(0f)] private float _baseScale = 1f;
        [SerializeField, Min(0f)] private float _maxExtraScale = 1.8f;
        [SerializeField, Min(0f)] private float _visualSmoothing = 12f;

        private float _currentVisualScale;
        private float _lastGrowth01;
        private int _lastLevel;
        private float _lastLevelProgress01;

        public event Action<float> GrowthChanged;
        public event Action<int> LevelChanged;
        public event Action<float> LevelProgressChanged;

        public int Level => _level;
        public int MaxLevel => _maxLevel;
        public bool IsMax => _level >= _maxLevel;
        public float Growth01 => ComputeGrowth01();
        public float LevelProgress01 => ComputeLevelProgress01();

        private void Awake()
        {
            _maxLevel = Mathf.Max(2, _maxLevel);
            // The inspector range allows up to 100, so this clamp keeps the level within 1 to
            // _maxLevel.
            _level = Mathf.Clamp(_level, 1, _maxLevel);
            _xp = Mathf.Max(0f, _xp);

            _lastGrowth01 = Growth01;
            _lastLevel = _level;
            _lastLevelProgress01 = LevelProgress01;

            _currentVisualScale = ComputeTargetScale(_lastGrowth01);
            ApplyScaleImmediate(_currentVisualScale);
        }

        private void Start()
        {
            GrowthChanged?.Invoke(_lastGrowth01);
            LevelChanged?.Invoke(_level);
            LevelProgressChanged?.Invoke(_lastLevelProgress01);
        }

        private void Update()
        {
            float growth = Growth01;
            float levelProgress = LevelProgress01;

            if (!Mathf.Approximately(growth, _lastGrowth01))
            {
                _lastGrowth01 = growth;
                GrowthChanged?.Invoke(growth);
            }

            // This fires on any level difference, including a drop back to 1 after ResetGrowth,
            // and the sound plays each time.
            if (_level != _lastLevel)
            {
                _lastLevel = _level;
                LevelChanged?.Invoke(_level);
                
                // Effetto Level Up! ✨
                if (AudioManager.Instance != null)
                {
                    AudioManager.Instance.PlaySfx(SfxId.LevelUp);
                }
            }

            if (!Mathf.Approximately(levelProgress, _lastLevelProgress01))
            {
                _lastLevelProgress01 = levelProgress;
                LevelProgressChanged?.Invoke(levelProgress);
            }

            float targetScale = ComputeTargetScale(growth);
            // Frame-rate independent easing: with smoothing 12 at 60 fps, t = 1 − e^−0.2 ≈ 0.18 of
            // the remaining gap per frame.
            _currentVisualScale = Mathf.Lerp(
                _currentVisualScale,
                targetScale,
                1f - Mathf.Exp(-_visualSmoothing * Time.deltaTime)
            );

            ApplyScaleImmediate(_currentVisualScale);
        }

        public void AddXp(float amount)
        {
            if (amount <= 0f || IsMax)
                return;

            _xp += amount;

            // Leftover XP carries across several levels in one call, e.g. base 1, factor 1.35,
            // level 1, adding 2.5: spend 1 to reach level 2 with 1.5, then spend 1.35 to reach
            // level 3 with 0.15.
            while (!IsMax)
            {
                float needed = GetXpToNext(_level);

                if (_xp < needed)
                    break;

                _xp -= needed;
                _level++;

                if (IsMax)
                {
                    // Any XP left on reaching the top level is discarded.
                    _xp = 0f;
                    break;
                }
            }
        }

        public void AddGrowth01(float delta01)
        {
            if (delta01 <= 0f || IsMax)
                return;

            // The fraction is clamped to at most 1 and multiplied by the level span, so maxLevel
            // 10 and delta 0.1 add 0.9 XP.
            float totalStepSpan = _maxLevel - 1;
            float xpEquivalent = Mathf.Clamp01(delta01) * totalStepSpan;

            AddXp(xpEquivalent);
        }

        public void ResetGrowth()
        {
            // The caches are untouched here, so Update notices the change next frame and raises
            // the events then.
            _level = 1;
            _xp = 0f;
        }

        private float GetXpToNext(int level)
        {
            // Cost grows geometrically: level 1 needs the base, and level 3 needs base × 1.35² ≈
            // 1.82.
            return _baseXpToNext * Mathf.Pow(_xpGrowthFactor, level - 1);
        }

        private float ComputeLevelProgress01()
        {
            if (IsMax)
                return 1f;

            float needed = GetXpToNext(_level);

            if (needed <= 0f)
                return 0f;

            return Mathf.Clamp01(_xp / needed);
        }

        private float ComputeGrowth01()
        {
            if (IsMax)
                return 1f;

            float stepSpan = _maxLevel - 1;
            // With maxLevel 10 at level 4, halfway through, growth is (3 + 0.5) / 9 ≈ 0.39.
            float completedFraction = _level - 1 + ComputeLevelProgress01();
            return completedFraction / stepSpan;
        }

        private float ComputeTargetScale(float growth01)
        {
            float clamped = Mathf.Clamp01(growth01);
            // The exponent above 1 keeps early growth small: growth 0.5 shapes to about 0.39,
            // giving scale 1 + 0.39 × 1.8 ≈ 1.71.
            float shaped = Mathf.Pow(clamped, 1.35f);
            return _baseScale + shaped * _maxExtraScale;
        }

        private void ApplyScaleImmediate(float scale)
        {
            // Only x and y follow the scale, and z stays 1.
            transform.localScale = new Vector3(scale, scale, 1f);
        }
    }
}
