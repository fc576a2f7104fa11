// Stand-in for Unity's PlayerPrefs (UnityEngine): int/float/string values kept in PlayerPrefs.json in the data folder.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store;
        static readonly object gate = new object();

        static string FilePath { get { return Path.Combine(Application.dataFolder, "PlayerPrefs.json"); } }

        /// <summary>
        /// Unity's PlayerPrefs has no such method. It throws away the values held in memory and
        /// rereads the JSON file. A file that fails to parse gives empty prefs and a warning, and
        /// the next change writes that empty store over the file.
        /// </summary>
        internal static void Load()
        {
            lock (gate)
            {
                store = null;
                if (File.Exists(FilePath))
                {
                    try { store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)); }
                    catch (JsonException e) { Debug.LogWarning("PlayerPrefs: unreadable " + FilePath + ": " + e.Message); }
                }
                if (store == null) store = new Store();
            }
        }

        static Store Loaded { get { if (store == null) Load(); return store; } }

        static void Set<T>(Dictionary<string, T> into, string key, T value)
        {
            lock (gate)
            {
                Loaded.ints.Remove(key); Loaded.floats.Remove(key); Loaded.strings.Remove(key);
                into[key] = value;
                Save();
            }
        }

        public static void SetInt(string key, int value) { Set(Loaded.ints, key, value); }
        public static void SetFloat(string key, float value) { Set(Loaded.floats, key, value); }
        public static void SetString(string key, string value) { Set(Loaded.strings, key, value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { lock (gate) return Loaded.ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { lock (gate) return Loaded.floats.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { lock (gate) return Loaded.strings.TryGetValue(key, out var v) ? v : defaultValue; }

        public static bool HasKey(string key) { lock (gate) return Loaded.ints.ContainsKey(key) || Loaded.floats.ContainsKey(key) || Loaded.strings.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            lock (gate) { Loaded.ints.Remove(key); Loaded.floats.Remove(key); Loaded.strings.Remove(key); Save(); }
        }

        public static void DeleteAll()
        {
            lock (gate) { store = new Store(); Save(); }
        }

        /// <summary>Writes the file (also done on every change): a temp file moved over the old one.</summary>
        public static void Save()
        {
            lock (gate)
            {
                Directory.CreateDirectory(Application.dataFolder);
                string tmp = FilePath + ".tmp";
                File.WriteAllText(tmp, JsonConvert.SerializeObject(Loaded, Formatting.Indented));
                File.Move(tmp, FilePath, true);
            }
        }
    }
}
