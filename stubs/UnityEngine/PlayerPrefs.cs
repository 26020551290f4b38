// Stand-in for UnityEngine.PlayerPrefs (Unity engine): values kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Ints are kept as long, the type they come back as from the file; floats come back as double
        private static Dictionary<string, object> s_Values;
        private static string s_LoadedPath;

        private static Dictionary<string, object> values()
        {
            string dir = Application.persistentDataPath;
            // A changed persistentDataPath makes the next access reload from the file there,
            // dropping the values held for the old path; Unity's prefs have no such link.
            if (s_Values == null || dir != s_LoadedPath)
            {
                s_LoadedPath = dir;
                string file = string.IsNullOrEmpty(dir) ? null : Path.Combine(dir, "PlayerPrefs.json");
                s_Values = file != null && File.Exists(file)
                    ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file))
                    : new Dictionary<string, object>();
            }
            return s_Values;
        }

        private static void set(string key, object value)
        {
            values()[key] = value;
            // Each set writes the whole file at once, where Unity keeps changes in memory until
            // Save is called or the application quits.
            Save();
        }

        public static void Save()
        {
            string dir = Application.persistentDataPath;
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
                File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), JsonConvert.SerializeObject(values(), Formatting.Indented));
            }
        }

        public static void DeleteAll()
        {
            values().Clear();
            Save();
        }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return values().TryGetValue(key, out value) && value is long ? (int)(long)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            set(key, (long)value);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object value;
            return values().TryGetValue(key, out value) && (value is float || value is double) ? System.Convert.ToSingle(value) : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            set(key, value);
        }

        public static string GetString(string key, string defaultValue)
        {
            object value;
            return values().TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            set(key, value);
        }
    }
}
