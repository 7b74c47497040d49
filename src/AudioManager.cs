using UnityEngine;

namespace Jam.ItGrows
{
    /// <summary>
    /// Global audio: SFX one-shots + background music. DontDestroyOnLoad singleton.
    /// </summary>
    public sealed class AudioManager : MonoBehaviour
    {
        [Header("Refs")]
        [SerializeField] private AudioLibrary _library;

        [Header("Sources")]
        [SerializeField] private AudioSource _sfxSource;
        [SerializeField] private AudioSource _musicSource;

        [Header("Volumes")]
        [SerializeField, Range(0f, 1f)] private float _masterVolume = 1f;
        [SerializeField, Range(0f, 1f)] private float _sfxVolume = 1f;
        [SerializeField, Range(0f, 1f)] private float _musicVolume = 0.6f;

        private float _musicClipVolume = 1f;

        public static AudioManager Instance { get; private set; }

        public float MasterVolume => _masterVolume;
        public float SfxVolume => _sfxVolume;
        public float MusicVolume => _musicVolume;

        private void Awake()
        {
            // A later copy destroys itself, so the first instance and its current volumes persist
            // across scene loads.
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);

            // An SFX source is created if none is assigned, but a missing music source is not, so
            // music calls then do nothing.
            if (_sfxSource == null)
            {
                _sfxSource = gameObject.AddComponent<AudioSource>();
            }

            _sfxSource.playOnAwake = false;
            // A spatial blend of 0 makes sound fully 2D, so volume never depends on listener
            // distance.
            _sfxSource.spatialBlend = 0f;

            if (_musicSource != null)
            {
                _musicSource.playOnAwake = false;
                _musicSource.loop = true;
                _musicSource.spatialBlend = 0f;
                // ApplyVolumes only sets the music source; SFX volume is worked out on each play.
                ApplyVolumes();
            }
        }

        /// <summary>Fire-and-forget one-shot for UI clicks and gameplay events.</summary>
        public void PlaySfx(SfxId id)
        {
            if (_library == null || _sfxSource == null)
            {
                return;
            }

            if (!_library.TryGet(id, out var clip, out var volume))
            {
                return;
            }

            // Example: entry 0.8, master 0.5, SFX 1 gives 0.8 × 0.5 × 1 = 0.4.
            _sfxSource.PlayOneShot(clip, volume * _masterVolume * _sfxVolume);
        }

        /// <summary>Play background music by clip. Keeps current volumes applied.</summary>
        public void PlayMusic(AudioClip clip, float volume = 1f)
        {
            if (_musicSource == null)
            {
                return;
            }

            _musicSource.clip = clip;
            _musicSource.loop = true;
            _musicSource.Play();
            // The argument is the clip's own volume, as an SFX entry's is; the music setting stays.
            _musicClipVolume = Mathf.Clamp01(volume);
            ApplyVolumes();
        }

        /// <summary>Set master (0–1). Applies to music immediately; SFX use this when played.</summary>
        public void SetMasterVolume(float value)
        {
            _masterVolume = Mathf.Clamp01(value);
            ApplyVolumes();
        }

        public void SetSfxVolume(float value)
        {
            _sfxVolume = Mathf.Clamp01(value);
            ApplyVolumes();
        }

        public void SetMusicVolume(float value)
        {
            _musicVolume = Mathf.Clamp01(value);
            ApplyVolumes();
        }

        private void ApplyVolumes()
        {
            if (_musicSource != null)
            {
                // Example: master 1, music 0.6 and clip 1 give a source volume of 0.6.
                _musicSource.volume = _masterVolume * _musicVolume * _musicClipVolume;
            }
        }
    }
}
