// Stand-in for Unity's PlayerPrefs: the player's preferences, kept in PlayerPrefs.json under
// Application.persistentDataPath so that they last between runs, as on a phone.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
        }

        static Store store;
        static string storePath;

        static Store Data
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (path != storePath)
                {
                    store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                    storePath = path;
                }
                return store;
            }
        }

        /// <summary>
        /// Each SetString or SetInt writes the whole file at once, unlike Unity, which writes
        /// preferences to disk on application quit or when PlayerPrefs.Save is called.
        /// </summary>
        static void Save() => File.WriteAllText(storePath, JsonSerializer.Serialize(store));

        public static bool HasKey(string key) => Data.strings.ContainsKey(key) || Data.ints.ContainsKey(key);

        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out string value) ? value : defaultValue;

        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetString(string key, string value)
        {
            Data.ints.Remove(key);
            store.strings[key] = value;
            Save();
        }

        public static void SetInt(string key, int value)
        {
            Data.strings.Remove(key);
            store.ints[key] = value;
            Save();
        }
    }
}
