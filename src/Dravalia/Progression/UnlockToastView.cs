/*
 * Shows a message on a canvas group by fading it in, holding it, then fading it out and hiding it.
 * A new Show call stops the running sequence and starts again with the new text. Timing uses
 * unscaled time, so the toast still plays while the game is paused.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace Dravalia.Progression
{
    /// <summary>
    /// Brief fade-in/hold/fade-out label.
    /// </summary>
    public sealed class UnlockToastView : MonoBehaviour
    {
        [Header("Timing")]
        [SerializeField] private float _fadeIn = 0.2f;
        [SerializeField] private float _hold = 1.2f;
        [SerializeField] private float _fadeOut = 0.25f;

        [SerializeField] private CanvasGroup? _group;
        [SerializeField] private TMP_Text? _text;

        private Coroutine? _routine;

        public void Show(string message)
        {
            if (_routine != null)
            {
                // The restarted sequence begins its fade from alpha 0, so an interrupted toast
                // snaps to transparent first.
                StopCoroutine(_routine);
            }

            _routine = StartCoroutine(ShowRoutine(message));
        }

        private IEnumerator ShowRoutine(string message)
        {
            _text!.text = message;
            _group!.gameObject.SetActive(true);

            yield return Fade(0f, 1f, _fadeIn);
            yield return new WaitForSecondsRealtime(_hold);
            yield return Fade(1f, 0f, _fadeOut);

            _group.gameObject.SetActive(false);
            _routine = null;
        }

        private IEnumerator Fade(float from, float to, float duration)
        {
            _group!.alpha = from;
            if (duration <= 0f)
            {
                _group.alpha = to;
                yield break;
            }

            var t = 0f;
            // For example, with a 0.2 s fade-in, a 0.05 s first frame sets alpha to 0.25. The
            // assignment after the loop makes alpha end exactly at the target.
            while (t < duration)
            {
                t += Time.unscaledDeltaTime;
                _group.alpha = Mathf.Lerp(from, to, t / duration);
                yield return null;
            }

            _group.alpha = to;
        }
    }
}
