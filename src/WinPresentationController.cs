using System.Collections;
using UnityEngine;

namespace Jam.ItGrows
{
    /// <summary>
    /// Final step of the win flow: shows the win screen, freezes time, plays the win sound and
    /// fades the screen in.
    /// </summary>
    public sealed class WinPresentationController : MonoBehaviour
    {
        [Header("Refs")]
        [SerializeField] private GameOverView _gameOverView;
        [SerializeField] private CanvasGroup _group;

        [Header("Timing")]
        [SerializeField, Min(0f)] private float _fadeIn = 0.5f;

        public void PlayWinPresentation()
        {
            if (_gameOverView != null)
            {
                _gameOverView.ShowWin();
            }

            Time.timeScale = 0f;

            var audio = AudioManager.Instance;
            if (audio != null)
            {
                audio.PlaySfx(SfxId.Win);
            }

            if (_group != null)
            {
                StartCoroutine(Fade(0f, 1f, _fadeIn));
            }
        }

        private IEnumerator Fade(float from, float to, float duration)
        {
            _group.alpha = from;
            // A zero duration snaps to the end value and avoids dividing by zero.
            if (duration <= 0f)
            {
                _group.alpha = to;
                yield break;
            }

            var t = 0f;
            while (t < duration)
            {
                // Unscaled time, since timeScale is 0 from here on.
                t += Time.unscaledDeltaTime;
                _group.alpha = Mathf.Lerp(from, to, Mathf.Clamp01(t / duration));
                yield return null;
            }

            _group.alpha = to;
        }
    }
}
