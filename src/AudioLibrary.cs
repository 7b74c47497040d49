/*
 * Maps SFX ids to clips and per-clip volumes stored as a serialized array on an asset, and TryGet
 * finds a clip by scanning that array in order.
 */
using UnityEngine;

namespace Jam.ItGrows
{
    /// <summary>ScriptableObject listing SFX clips for <see cref="AudioManager"/>.</summary>
    [CreateAssetMenu(menuName = "Jam/Audio/Audio Library", fileName = "AudioLibrary")]
    public sealed class AudioLibrary : ScriptableObject
    {
        [SerializeField] private Entry[] _entries;

        public bool TryGet(SfxId id, out AudioClip clip, out float volume)
        {
            for (var i = 0; i < _entries.Length; i++)
            {
                if (_entries[i].Id != id)
                {
                    continue;
                }

                // The first entry with a matching id decides the result, so later duplicates are
                // never reached; if that entry has no clip, the call returns false but still gives
                // back its volume.
                clip = _entries[i].Clip;
                volume = _entries[i].Volume;
                return clip != null;
            }

            // No entry matched, so the clip is null and the volume falls back to full scale.
            clip = null;
            volume = 1f;
            return false;
        }

        [System.Serializable]
        private sealed class Entry
        {
            public SfxId Id;
            public AudioClip Clip;

            [Range(0f, 1f)]
            public float Volume = 1f;
        }
    }
}
