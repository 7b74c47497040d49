/*
 * Plays a timed warning banner. Show sets the text and restarts a coroutine that activates the
 * root, fades and scales the panel in, holds, fades out and deactivates the root. Awake starts the
 * banner hidden and not interactable, and HideImmediate cancels any run and resets the panel. The
 * fades use unscaled time, while the hold uses WaitForSeconds, which follows Time.timeScale.
 */
using System.Collections;
using UnityEngine;
using TMPro;

namespace Jam.ItGrows
{
    public sealed class BossWarningView : MonoBehaviour
    {
        [Header("Refs")]
        [SerializeField] private GameObject _root;
        [SerializeField] private CanvasGroup _group;
        [SerializeField] private RectTransform _panel;
        [SerializeField] private TMP_Text _text;

        [Header("Timing")]
        [SerializeField] private float _fadeIn = 0.18f;
        [SerializeField] private float _hold = 1.6f;
        [SerializeField] private float _fadeOut = 0.25f;

        [Header("Scale Pop")]
        [SerializeField] private float _startScale = 0.92f;
        [SerializeField] private float _endScale = 1f;

        private Coroutine _routine;

        /// <summary>
        /// TextMeshPro rich-text markup used when Show receives null, empty or whitespace-only
        /// text.
        /// </summary>
        private const string DefaultRichText =
            "<color=#FF4A4A><b>⚠ ВНИМАНИЕ</b></color>\n\n" +
            "<line-height=28>\n" +
            "<b><size=26>ОБНАРУЖЕН АНОМАЛЬНЫЙ РОСТ</size></b>\n" +
            "</line-height>\n\n" +
            "<size=18>\n" +
            "Уровень угрозы: <color=#FF4A4A><b>КРИТИЧЕСКИЙ</b></color>\n\n" +
            "Требуется немедленная\n" +
            "<color=#FFD84A><b>ДЕАКТИВАЦИЯ</b></color> объекта.\n" +
            "</size>";

        private void Awake()
        {
            EnsureRefs();
            // The root starts hidden, so nothing shows until Show is called.
            if (_root != null) _root.SetActive(false);

            if (_group != null)
            {
                _group.alpha = 0f;
                // The group is set to neither block raycasts nor accept interaction.
                _group.blocksRaycasts = false;
                _group.interactable = false;
            }
        }

        public void ShowDefault()
        {
            Show(DefaultRichText);
        }

        public void Show(string richText)
        {
            if (string.IsNullOrWhiteSpace(richText))
                richText = DefaultRichText;

            EnsureRefs();

            if (_text != null)
                _text.text = richText;

            // Stopping the running coroutine first makes a second Show restart from alpha zero,
            // instead of two runs fighting over alpha and scale.
            if (_routine != null)
                StopCoroutine(_routine);

            _routine = StartCoroutine(Play());
        }

        public void HideImmediate()
        {
            if (_routine != null)
            {
                StopCoroutine(_routine);
                _routine = null;
            }

            if (_group != null) _group.alpha = 0f;
            if (_panel != null) _panel.localScale = Vector3.one;
            if (_root != null) _root.SetActive(false);
        }

        private IEnumerator Play()
        {
            if (_root != null) _root.SetActive(true);

            if (_group != null) _group.alpha = 0f;
            if (_panel != null) _panel.localScale = new Vector3(_startScale, _startScale, 1f);

            // Fades in with a pop from _startScale to _endScale. The fade-out below keeps the
            // scale at _endScale.
            yield return FadeAndScale(0f, 1f, _startScale, _endScale, _fadeIn);

            if (_hold > 0f)
                yield return new WaitForSeconds(_hold);

            yield return FadeAndScale(1f, 0f, _endScale, _endScale, _fadeOut);

            if (_root != null) _root.SetActive(false);
            // Cleared at the end so _routine is non-null only while a run is in progress.
            _routine = null;
        }

        private IEnumerator FadeAndScale(float a0, float a1, float s0, float s1, float duration)
        {
            // A zero or negative duration jumps straight to the end values, avoiding a division by
            // zero.
            if (duration <= 0f)
            {
                SetAlpha(a1);
                SetScale(s1);
                yield break;
            }

            float t = 0f;

            // The clamp keeps k at no more than 1 when the last frame overshoots, and the sets
            // after the loop land exactly on the end values.
            while (t < duration)
            {
                t += Time.unscaledDeltaTime;
                float k = Mathf.Clamp01(t / duration);
                k = EaseOutCubic(k);

                SetAlpha(Mathf.Lerp(a0, a1, k));
                SetScale(Mathf.Lerp(s0, s1, k));

                yield return null;
            }

            SetAlpha(a1);
            SetScale(s1);
        }

        private void SetAlpha(float a)
        {
            if (_group != null) _group.alpha = a;
        }

        private void SetScale(float s)
        {
            if (_panel != null) _panel.localScale = new Vector3(s, s, 1f);
        }

        private static float EaseOutCubic(float t)
        {
            t = Mathf.Clamp01(t);
            float p = 1f - t;
            // t = 0.5 gives 1 - 0.125 = 0.875, so most of the change happens early and slows
            // toward the end.
            return 1f - p * p * p;
        }

        private void EnsureRefs()
        {
            // Falls back to components on the root when none are assigned in the Inspector.
            if (_group == null && _root != null)
                _group = _root.GetComponent<CanvasGroup>();

            if (_panel == null && _root != null)
                _panel = _root.GetComponent<RectTransform>();
        }
    }
}
