// Stand-in for Unity's PlayerPrefs: kept in a JSON file under the data folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; }
            public Dictionary<string, float> floats { get; set; }
            public Dictionary<string, string> strings { get; set; }
        }

        static Store store;
        static string loadedFrom;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        }

        static Store Data
        {
            get
            {
                string path = FilePath;
                if (store == null || loadedFrom != path)
                {
                    store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                    if (store.ints == null) store.ints = new Dictionary<string, int>();
                    if (store.floats == null) store.floats = new Dictionary<string, float>();
                    if (store.strings == null) store.strings = new Dictionary<string, string>();
                    loadedFrom = path;
                }
                return store;
            }
        }

        /// <summary>Forgets what is held in memory, so the next read comes from the file, as after a restart.</summary>
        internal static void Unload()
        {
            store = null;
        }

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            Data.ints[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            DeleteKey(key);
            Data.floats[key] = value;
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            Data.strings[key] = value;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            int v;
            return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue)
        {
            float v;
            return Data.floats.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            string v;
            return Data.strings.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }

        public static void DeleteAll()
        {
            Data.ints.Clear();
            Data.floats.Clear();
            Data.strings.Clear();
        }

        public static void Save()
        {
            // Only this call writes the file; Unity also writes preferences when the application
            // quits, but this stub never does, so changes made without Save are lost once Unload
            // runs or the data folder changes.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }
    }
}
