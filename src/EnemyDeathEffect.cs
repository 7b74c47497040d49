/*
 * Animates a dying sprite over a preset's duration: the scale pulses up and then shrinks to
 * nothing, it can spin, and its colour starts tinted toward white while alpha moves from FadeFrom
 * to FadeTo. Play picks the preset for a level from EnemyDeathPresets, or the built-in default,
 * restarts the animation if one is running, and returns the duration so a caller can time
 * destruction. The coroutine runs on frame time and starts from the transform and colour as they
 * are when Play is called.
 */
using System.Collections;
using UnityEngine;

namespace Jam.ItGrows
{
    public sealed class EnemyDeathEffect : MonoBehaviour
    {
        [Header("Refs")]
        [SerializeField] private SpriteRenderer _renderer;
        [SerializeField] private EnemyDeathPresets _presets;

        /// <summary>
        /// Kept so that a second Play can stop the running animation before starting another.
        /// </summary>
        private Coroutine _routine;

        [System.Serializable]
        public struct Preset
        {
            [Min(0.05f)] public float Duration;

            [Header("Scale")]
            [Min(0f)] public float StartPulse; // 0.06 = +6% pulse
            [Min(0.01f)] public float ShrinkPower; // 2.2 makes it accelerate

            [Header("Rotate")]
            public float SpinDeg;

            [Header("Fade")]
            [Range(0f, 1f)] public float FadeFrom;
            [Range(0f, 1f)] public float FadeTo;

            [Header("Flash")]
            [Range(0f, 1f)] public float Flash;

            public static Preset Default => new Preset
            {
                Duration = 0.35f,
                StartPulse = 0.06f,
                ShrinkPower = 2.2f,
                SpinDeg = 0f,
                FadeFrom = 1f,
                FadeTo = 0f,
                Flash = 0.12f
            };
        }

        private void Awake()
        {
            if (_renderer == null)
            {
                // Falls back to the first SpriteRenderer on this object or its children. If there
                // is none, the animation still scales and spins but skips colour.
                _renderer = GetComponentInChildren<SpriteRenderer>();
            }
        }

        public float Play(int level)
        {
            if (_routine != null)
            {
                StopCoroutine(_routine);
            }

            var p = _presets != null ? _presets.Get(level) : Preset.Default;
            _routine = StartCoroutine(PlayRoutine(p));
            return p.Duration;
        }

        private IEnumerator PlayRoutine(Preset p)
        {
            float t = 0f;

            var tr = transform;
            var startScale = tr.localScale;
            var startRot = tr.localRotation;

            bool hasRenderer = _renderer != null;
            var startColor = hasRenderer ? _renderer.color : default;

            while (t < p.Duration)
            {
                t += Time.deltaTime;
                // u runs from 0 to 1 over the duration. The last frame is clamped to 1, so the
                // scale ends at exactly zero.
                float u = Mathf.Clamp01(t / p.Duration);

                // Pulse then shrink
                float pulse = 1f + Mathf.Sin(u * Mathf.PI) * p.StartPulse;
                // With the default preset at u = 0.5, pulse = 1 + sin(π/2)·0.06 = 1.06 and shrink
                // = 0.5^2.2 ≈ 0.218, so the scale is about 0.23 of the start.
                float shrink = Mathf.Pow(1f - u, p.ShrinkPower);
                tr.localScale = startScale * (pulse * shrink);

                // Optional spin
                if (Mathf.Abs(p.SpinDeg) > 0.01f)
                {
                    tr.localRotation = startRot * Quaternion.Euler(0f, 0f, p.SpinDeg * u);
                }

                // Optional fade + flash
                if (hasRenderer)
                {
                    float a = Mathf.Lerp(p.FadeFrom, p.FadeTo, u);

                    // The flash starts at Flash (0.12 by default) and falls linearly to 0, so the
                    // sprite begins 12% toward white. Alpha is scaled rather than replaced, which
                    // keeps any starting transparency.
                    float flash = p.Flash > 0f ? (1f - u) * p.Flash : 0f;
                    var c = Color.Lerp(startColor, Color.white, flash);
                    c.a = startColor.a * a;

                    _renderer.color = c;
                }

                yield return null;
            }
        }
    }
}
