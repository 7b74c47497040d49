// Stand-in for Unity's Application: Quit raises quitting; the folder for saved data.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static bool s_isQuitting;

        public static event Action quitting;

        /// <summary>The per-user folder where saved data (PlayerPrefs) lives.</summary>
        public static string persistentDataPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "unity3d", "ItGrows"); }
        }

        /// <summary>Raises quitting once; the host decides when the program ends.</summary>
        public static void Quit()
        {
            if (s_isQuitting)
            {
                return;
            }

            s_isQuitting = true;
            quitting?.Invoke();
        }

        internal static void ResetState()
        {
            s_isQuitting = false;
        }
    }
}
