/*
 * Presents a difficulty menu with three difficulty buttons, a start button and an exit button, and
 * turns their clicks into plain C# events for outside code. Choosing a difficulty tints that
 * button's image with the selected colour and the other two with the normal colour. It also
 * enables only the matching SpinRotation component. The SetSelected methods produce the same
 * visuals without raising events, so outside code can show a choice it made itself. Listeners are
 * attached in Awake and detached in OnDestroy, and any reference left unassigned in the Inspector
 * is skipped.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jam.ItGrows
{
    public sealed class DifficultyView : MonoBehaviour
    {
        [Header("Difficulty Buttons")]
        [SerializeField] private Button _easyButton;
        [SerializeField] private Button _normalButton;
        [SerializeField] private Button _hardButton;

        [Header("Rotation")]
        [SerializeField] private SpinRotation _easyRotation;
        [SerializeField] private SpinRotation _normalRotation;
        [SerializeField] private SpinRotation _hardRotation;

        [Header("Start / Exit")]
        [SerializeField] private Button _startButton;
        [SerializeField] private Button _exitButton;

        [Header("Visual")]
        [SerializeField] private Color _selectedColor = Color.white;
        [SerializeField] private Color _normalColor = Color.gray;

        public event Action EasyRequested;
        public event Action NormalRequested;
        public event Action HardRequested;
        public event Action StartRequested;
        public event Action ExitRequested;

        /// <summary>
        /// Each button is optional; a null one simply never raises its event.
        /// </summary>
        private void Awake()
        {
            if (_easyButton != null)
            {
                _easyButton.onClick.AddListener(OnEasyClicked);
            }

            if (_normalButton != null)
            {
                _normalButton.onClick.AddListener(OnNormalClicked);
            }

            if (_hardButton != null)
            {
                _hardButton.onClick.AddListener(OnHardClicked);
            }

            if (_startButton != null)
            {
                _startButton.onClick.AddListener(OnStartClicked);
            }

            if (_exitButton != null)
            {
                _exitButton.onClick.AddListener(OnExitClicked);
            }

            // Starts with every spin rotation disabled, because no component matches null.
            SetRotation(null);
        }

        /// <summary>
        /// Removes the same method-group listeners added in Awake; delegates for the same instance
        /// method compare equal, so RemoveListener finds them.
        /// </summary>
        private void OnDestroy()
        {
            if (_easyButton != null)
            {
                _easyButton.onClick.RemoveListener(OnEasyClicked);
            }

            if (_normalButton != null)
            {
                _normalButton.onClick.RemoveListener(OnNormalClicked);
            }

            if (_hardButton != null)
            {
                _hardButton.onClick.RemoveListener(OnHardClicked);
            }

            if (_startButton != null)
            {
                _startButton.onClick.RemoveListener(OnStartClicked);
            }

            if (_exitButton != null)
            {
                _exitButton.onClick.RemoveListener(OnExitClicked);
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void SetSelectedEasy()
        {
            SetSelected(_easyButton);
            SetRotation(_easyRotation);
        }

        public void SetSelectedNormal()
        {
            SetSelected(_normalButton);
            SetRotation(_normalRotation);
        }

        public void SetSelectedHard()
        {
            SetSelected(_hardButton);
            SetRotation(_hardRotation);
        }

        /// <summary>
        /// All three buttons are reset to the normal colour before the selected one is tinted, so
        /// the order matters: tinting first would be overwritten if the selected button is one of
        /// the three. A null argument leaves all three in the normal colour.
        /// </summary>
        private void SetSelected(Button selected)
        {
            SetButtonColor(_easyButton, _normalColor);
            SetButtonColor(_normalButton, _normalColor);
            SetButtonColor(_hardButton, _normalColor);
            SetButtonColor(selected, _selectedColor);
        }

        /// <summary>
        /// Enables only the component equal to active and disables the others, so at most one spins
        /// at a time.
        /// </summary>
        private void SetRotation(SpinRotation active)
        {
            if (_easyRotation != null)
            {
                _easyRotation.enabled = _easyRotation == active;
            }

            if (_normalRotation != null)
            {
                _normalRotation.enabled = _normalRotation == active;
            }

            if (_hardRotation != null)
            {
                _hardRotation.enabled = _hardRotation == active;
            }
        }

        /// <summary>
        /// Only the button's target image is tinted, and a button without one is left unchanged.
        /// </summary>
        private void SetButtonColor(Button button, Color color)
        {
            if (button == null)
            {
                return;
            }

            var image = button.image;
            if (image != null)
            {
                image.color = color;
            }
        }

        /// <summary>
        /// The visuals are updated before the event is raised, so handlers already see the new
        /// selection.
        /// </summary>
        private void OnEasyClicked()
        {
            SetSelectedEasy();
            EasyRequested?.Invoke();
        }

        private void OnNormalClicked()
        {
            SetSelectedNormal();
            NormalRequested?.Invoke();
        }

        private void OnHardClicked()
        {
            SetSelectedHard();
            HardRequested?.Invoke();
        }

        /// <summary>
        /// Start and exit change no visuals here; they only notify subscribers, and nothing happens
        /// if none are attached.
        /// </summary>
        private void OnStartClicked()
        {
            StartRequested?.Invoke();
        }

        private void OnExitClicked()
        {
            ExitRequested?.Invoke();
        }
    }
}
