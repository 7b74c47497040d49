// Stand-in for Unity's AudioSource: its speaker prints each sound played to stdout.
using System;
using System.Globalization;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private bool m_Loop;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private float m_SpatialBlend;

        private bool _playing;
        private float _playStart;
        private float _playLength;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        public float spatialBlend
        {
            get { return m_SpatialBlend; }
            set { m_SpatialBlend = Mathf.Clamp01(value); }
        }

        /// <summary>True from Play until Stop, or until the clip's length has passed when not looping.</summary>
        public bool isPlaying
        {
            get { return _playing && (m_Loop || Time.unscaledTime - _playStart < _playLength); }
        }

        public void Play()
        {
            if (isActiveAndEnabled)
            {
                Begin();
            }
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null || !isActiveAndEnabled)
            {
                return;
            }

            Speak("sound", clip, volumeScale * m_Volume);
        }

        public void Stop()
        {
            _playing = false;
        }

        private void Begin()
        {
            if (m_Clip == null)
            {
                return;
            }

            _playing = true;
            _playStart = Time.unscaledTime;
            _playLength = m_Clip.length;
            Speak("music", m_Clip, m_Volume);
        }

        private static void Speak(string kind, AudioClip clip, float finalVolume)
        {
            // In Unity, AudioListener.pause silences sources. This stub still prints the sound and
            // only tags the line as paused.
            var paused = AudioListener.pause ? " (paused)" : "";
            Console.WriteLine($"[{kind}] {clip.name} {finalVolume.ToString("0.00", CultureInfo.InvariantCulture)}{paused}");
        }

        private void OnEnable()
        {
            // Play on Awake starts when the source becomes enabled, as in Unity.
            if (m_PlayOnAwake)
            {
                Begin();
            }
        }

        private void OnDisable()
        {
            Stop();
        }
    }
}
