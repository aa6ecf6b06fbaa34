// Stand-in for the Unity engine's PlayerPrefs (the engine is not here): ints and strings kept in
// <persistentDataPath>/PlayerPrefs.json, written on every Set and read again when the data folder changes.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static string _file;
        private static Dictionary<string, object> _values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var value) && value is int i ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var value) && value is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        /// <summary>Stand-in only: reads the file again on the next access (a test changed it).</summary>
        public static void Reload()
        {
            _file = null;
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (file == _file) return _values;
                _file = file;
                _values = new Dictionary<string, object>();
                if (File.Exists(file))
                    foreach (var p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
                        _values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : p.Value.GetString();
                return _values;
            }
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            File.WriteAllText(_file, JsonSerializer.Serialize(_values));
        }
    }
}
