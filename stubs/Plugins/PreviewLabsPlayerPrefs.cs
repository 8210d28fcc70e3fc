// Stand-in for PreviewLabs.PlayerPrefs, a second prefs store: kept in memory and written to a file beside the engine's PlayerPrefs on Flush.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace PreviewLabs
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, string[]> values;
        private static string loadedFrom;

        private static string FilePath { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "PreviewLabsPlayerPrefs.json"); } }

        private static Dictionary<string, string[]> Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedFrom != path)
                {
                    values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)) : new Dictionary<string, string[]>();
                    loadedFrom = path;
                }
                return values;
            }
        }

        private static string Get(string key, string type)
        {
            string[] v;
            return Values.TryGetValue(key, out v) && v[0] == type ? v[1] : null;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); }
        public static void SetString(string key, string value) { Values[key] = new[] { "s", value }; }
        public static void SetInt(string key, int value) { Values[key] = new[] { "i", value.ToString(CultureInfo.InvariantCulture) }; }
        public static string GetString(string key, string defaultValue = "") { return Get(key, "s") ?? defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { string s = Get(key, "i"); return s != null ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue; }

        public static void Flush() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }

        // Forgets every key and removes the file.
        public static void DeleteSaveFile()
        {
            values = new Dictionary<string, string[]>();
            loadedFrom = FilePath;
            if (File.Exists(loadedFrom)) File.Delete(loadedFrom);
        }
    }
}
