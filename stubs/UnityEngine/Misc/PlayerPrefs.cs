// Stand-in for Unity's PlayerPrefs: float values kept in Application.persistentDataPath/PlayerPrefs.txt.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, float> s_values;

        private static string FilePath
        {
            // Unity keeps prefs elsewhere (the registry on Windows, a plist on macOS), not in
            // persistentDataPath.
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        /// <summary>Writes every value to the file, one "key&lt;TAB&gt;value" a line.</summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            var lines = new List<string>();
            foreach (var pair in Values)
            {
                lines.Add(pair.Key + "\t" + pair.Value.ToString("R", CultureInfo.InvariantCulture));
            }

            File.WriteAllLines(FilePath, lines);
        }

        /// <summary>Forgets every value, in memory and in the file.</summary>
        public static void DeleteAll()
        {
            s_values = new Dictionary<string, float>();
            if (File.Exists(FilePath))
            {
                File.Delete(FilePath);
            }
        }

        /// <summary>Loaded from the file on first use.</summary>
        private static Dictionary<string, float> Values
        {
            get
            {
                if (s_values != null)
                {
                    return s_values;
                }

                s_values = new Dictionary<string, float>();
                if (File.Exists(FilePath))
                {
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var tab = line.LastIndexOf('\t');
                        if (tab > 0 && float.TryParse(line.Substring(tab + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
                        {
                            s_values[line.Substring(0, tab)] = value;
                        }
                    }
                }

                return s_values;
            }
        }
    }
}
