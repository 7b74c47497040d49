/*
 * Pauses and resumes the game by freezing time scale, optionally pausing all audio, showing a
 * pause menu and freeing the cursor. Toggle requests arrive from a PauseInput event, and buttons
 * call Resume, Restart and Quit. ForceUnpause is the one place that undoes the pause state, and
 * Restart and Quit run it first so time scale and audio are restored before the scene reloads or
 * the application quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Jam.ItGrows
{
    public sealed class PauseController : MonoBehaviour
    {
        [Header("Refs")]
        [SerializeField] private PauseInput _input;
        [SerializeField] private GameObject _pauseRoot;

        [Header("Buttons (optional)")]
        [SerializeField] private Button _resumeButton;
        [SerializeField] private Button _restartButton;
        [SerializeField] private Button _quitButton;

        [Header("Options")]
        [SerializeField] private bool _pauseAudio = true;

        public bool IsPaused { get; private set; }

        private void Awake()
        {
            // The menu starts hidden whatever its state in the scene.
            if (_pauseRoot != null)
                _pauseRoot.SetActive(false);

            if (_resumeButton != null) _resumeButton.onClick.AddListener(Resume);
            if (_restartButton != null) _restartButton.onClick.AddListener(Restart);
            if (_quitButton != null) _quitButton.onClick.AddListener(Quit);
        }

        private void OnEnable()
        {
            if (_input != null) _input.TogglePause += Toggle;
        }

        private void OnDisable()
        {
            if (_input != null) _input.TogglePause -= Toggle;
        }

        // Safety: if scene unloads while paused, make sure we unpause.
        private void OnDestroy()
        {
            if (IsPaused) ForceUnpause();
        }

        public void Toggle()
        {
            if (IsPaused) Resume();
            else Pause();
        }

        public void Pause()
        {
            if (IsPaused) return;

            IsPaused = true;

            if (_pauseRoot != null) _pauseRoot.SetActive(true);

            // Time scale 0 stops physics steps and anything driven by scaled delta time.
            Time.timeScale = 0f;
            if (_pauseAudio) AudioListener.pause = true;

            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;

            // Selecting the resume button gives keyboard or gamepad navigation a starting point.
            if (_resumeButton != null) _resumeButton.Select();
        }

        public void Resume()
        {
            if (!IsPaused) return;
            ForceUnpause();
        }

        private void ForceUnpause()
        {
            // Runs without checking IsPaused, so callers can reset pause state unconditionally.
            IsPaused = false;

            if (_pauseRoot != null) _pauseRoot.SetActive(false);

            Time.timeScale = 1f;
            if (_pauseAudio) AudioListener.pause = false;

            // Unpausing hides and locks the cursor for gameplay.
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }

        public void Restart()
        {
            ForceUnpause();
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }

        public void Quit()
        {
            ForceUnpause();
            Application.Quit();
        }
    }
}
