// Stand-in for Unity's AudioClip: a named clip with a length and no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }

        /// <summary>Seconds the clip lasts: lengthSamples / frequency.</summary>
        internal float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }
}
