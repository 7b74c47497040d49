/*
 * Links three volume sliders to the audio manager and to saved player preferences. Each time the
 * panel is enabled, the stored values are pushed to the manager, the sliders and the percentage
 * labels. After that, each slider change is clamped, applied, saved immediately and shown in the
 * labels.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Jam.ItGrows
{
    public sealed class PauseSettingsPanel : MonoBehaviour
    {
 
        /// <summary>
        /// Preference keys are shared by loading and saving; renaming one loses values saved under
        /// the old key.
        /// </summary>
        private const string MasterKey = "audio_master";
        private const string SfxKey    = "audio_sfx";
        private const string MusicKey  = "audio_music";

        [Header("UI")]
        [SerializeField] private Slider _masterSlider;
        [SerializeField] private Slider _sfxSlider;
        [SerializeField] private Slider _musicSlider;

        [Header("Optional labels")]
        [SerializeField] private TMP_Text _masterText;
        [SerializeField] private TMP_Text _sfxText;
        [SerializeField] private TMP_Text _musicText;

        private bool _applying; // prevents slider events while we set initial values

        private void Awake()
        {
            // Listeners are added in Awake, which runs before the first OnEnable, so they are
            // already live when initial values are written.
            if (_masterSlider != null) _masterSlider.onValueChanged.AddListener(OnMasterChanged);
            if (_sfxSlider    != null) _sfxSlider.onValueChanged.AddListener(OnSfxChanged);
            if (_musicSlider  != null) _musicSlider.onValueChanged.AddListener(OnMusicChanged);
        }

        private void OnEnable()
        {
            // Runs on every enable, so reopening the panel reapplies the saved volumes.
            ApplySavedOrCurrentToUi();
        }

        public void ApplySavedOrCurrentToUi()
        {
            var am = AudioManager.Instance;
            if (am == null) return;

            // Assigning slider.value below raises onValueChanged, and the flag makes those
            // handlers return instead of saving again.
            _applying = true;

            // Load saved (if missing, use current AudioManager values)
            float m = PlayerPrefs.GetFloat(MasterKey, am.MasterVolume);
            float s = PlayerPrefs.GetFloat(SfxKey,    am.SfxVolume);
            float mu= PlayerPrefs.GetFloat(MusicKey,  am.MusicVolume);

            // Clamped because stored values could lie outside 0 to 1.
            m = Mathf.Clamp01(m);
            s = Mathf.Clamp01(s);
            mu= Mathf.Clamp01(mu);

            // Apply to audio engine immediately (so paused menu matches audio)
            am.SetMasterVolume(m);
            am.SetSfxVolume(s);
            am.SetMusicVolume(mu);

            // Update UI
            if (_masterSlider != null) _masterSlider.value = m;
            if (_sfxSlider    != null) _sfxSlider.value    = s;
            if (_musicSlider  != null) _musicSlider.value  = mu;

            UpdateLabels(m, s, mu);

            _applying = false;
        }

        private void OnMasterChanged(float value)
        {
            if (_applying) return;
            var am = AudioManager.Instance;
            if (am == null) return;

            value = Mathf.Clamp01(value);
            am.SetMasterVolume(value);
            PlayerPrefs.SetFloat(MasterKey, value);
            // Saved on each change, so the setting persists even if the game quits while paused.
            PlayerPrefs.Save();

            // The other labels use their slider values, or the manager's volume when a slider is
            // not assigned.
            UpdateLabels(value,
                _sfxSlider != null ? _sfxSlider.value : am.SfxVolume,
                _musicSlider != null ? _musicSlider.value : am.MusicVolume);
        }

        private void OnSfxChanged(float value)
        {
            if (_applying) return;
            var am = AudioManager.Instance;
            if (am == null) return;

            value = Mathf.Clamp01(value);
            am.SetSfxVolume(value);
            PlayerPrefs.SetFloat(SfxKey, value);
            PlayerPrefs.Save();

            UpdateLabels(_masterSlider != null ? _masterSlider.value : am.MasterVolume,
                         value,
                         _musicSlider != null ? _musicSlider.value : am.MusicVolume);
        }

        private void OnMusicChanged(float value)
        {
            if (_applying) return;
            var am = AudioManager.Instance;
            if (am == null) return;

            value = Mathf.Clamp01(value);
            am.SetMusicVolume(value);
            PlayerPrefs.SetFloat(MusicKey, value);
            PlayerPrefs.Save();

            UpdateLabels(_masterSlider != null ? _masterSlider.value : am.MasterVolume,
                         _sfxSlider != null ? _sfxSlider.value : am.SfxVolume,
                         value);
        }

        private void UpdateLabels(float master, float sfx, float music)
        {
            // Example: 0.756 shows as 76%.
            if (_masterText != null) _masterText.text = $"{Mathf.RoundToInt(master * 100f)}%";
            if (_sfxText    != null) _sfxText.text    = $"{Mathf.RoundToInt(sfx * 100f)}%";
            if (_musicText  != null) _musicText.text  = $"{Mathf.RoundToInt(music * 100f)}%";
        }
    }
}
