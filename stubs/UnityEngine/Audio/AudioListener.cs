// Stand-in for Unity's AudioListener: the global pause flag for sound.
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
        public static bool pause { get; set; }

        internal static void ResetState()
        {
            pause = false;
        }
    }
}
