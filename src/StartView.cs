/*
 * Relays clicks on two optional buttons as the PlayRequested and BackRequested events, and shows
 * or hides the view by switching its GameObject on and off. Listeners are added in Awake and
 * removed in OnDestroy, so hiding the view keeps them attached. A button left unassigned is
 * skipped rather than failing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jam.ItGrows
{
    /// <summary>
    /// Preview screen shown before a run; turns its Play and Back clicks into events.
    /// </summary>
    public sealed class StartView : MonoBehaviour
    {
        [Header("Buttons")]
        [SerializeField] private Button _playButton;
        [SerializeField] private Button _backButton;

        public event Action PlayRequested;
        public event Action BackRequested;

        private void Awake()
        {
            if (_playButton != null)
            {
                _playButton.onClick.AddListener(OnPlayClicked);
            }

            if (_backButton != null)
            {
                _backButton.onClick.AddListener(OnBackClicked);
            }
        }

        private void OnDestroy()
        {
            if (_playButton != null)
            {
                _playButton.onClick.RemoveListener(OnPlayClicked);
            }

            if (_backButton != null)
            {
                _backButton.onClick.RemoveListener(OnBackClicked);
            }
        }

        /// <summary>
        /// Unity runs Awake on first activation, so a view that starts inactive gets no button
        /// listeners until its first Show.
        /// </summary>
        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void OnPlayClicked()
        {
            PlayRequested?.Invoke();
        }

        private void OnBackClicked()
        {
            BackRequested?.Invoke();
        }
    }
}
