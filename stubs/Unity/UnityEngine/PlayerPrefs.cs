// Stand-in for UnityEngine.PlayerPrefs: values by key, kept in the JSON file that the setting
// UNITY_PLAYERPREFS_FILE names (written at each change), or in memory when it is not set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string File => Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_FILE");

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values != null) return values;
                var file = File;
                values = !string.IsNullOrEmpty(file) && System.IO.File.Exists(file)
                    ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(file))
                    : new Dictionary<string, JsonElement>();
                return values;
            }
        }

        static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); Save(); }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        /// <summary>
        /// Any stored number that fits an Int32 reads back as an int, so SetFloat(key, 3f) followed
        /// by GetInt(key) gives 3. Unity keeps ints and floats apart and returns the default in
        /// that case.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            var file = File;
            if (!string.IsNullOrEmpty(file)) System.IO.File.WriteAllText(file, JsonSerializer.Serialize(Values));
        }
        internal static void Clear() => values = new Dictionary<string, JsonElement>();
    }
}
