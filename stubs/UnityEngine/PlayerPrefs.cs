// Stand-in of the Unity engine (not the engine): PlayerPrefs, kept in persistentDataPath/PlayerPrefs.json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, int> s_ints;

        static string FilePath { get { return Application.persistentDataPath + "/PlayerPrefs.json"; } }

        static Dictionary<string, int> Ints
        {
            get
            {
                if (s_ints == null)
                    s_ints = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>();
                return s_ints;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            lock (typeof(PlayerPrefs)) { int value; return Ints.TryGetValue(key, out value) ? value : defaultValue; }
        }

        /// <summary>Written to the file at once, so a value outlives a crash as well as a quit.</summary>
        public static void SetInt(string key, int value)
        {
            lock (typeof(PlayerPrefs))
            {
                Ints[key] = value;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(s_ints));
            }
        }
    }
}
