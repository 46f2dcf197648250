// Stand-in for UnityEngine.PlayerPrefs: keys kept in memory and written by Save() (and on Quit) to a file in
// Application.persistentDataPath, read back the first time they are needed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class PlayerPrefsException : Exception { public PlayerPrefsException(string message) : base(message) { } }

    public static class PlayerPrefs
    {
        const string FileName = "playerprefs.json";
        static readonly object gate = new object();
        static Dictionary<string, string[]> values; // key -> { kind ("i", "f", "s"), value }
        static string loadedFrom;

        /// <summary>
        /// Unity keeps PlayerPrefs in a platform store (the registry on Windows, a plist on macOS),
        /// not in a file under persistentDataPath. Because this path is rebuilt on every access,
        /// changing persistentDataPath makes Values load another file's keys.
        /// </summary>
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

        /// <summary>The keys of the current data folder (read from its file when the folder changes).</summary>
        static Dictionary<string, string[]> Values
        {
            get
            {
                string file = FilePath;
                if (values == null || loadedFrom != file)
                {
                    values = new Dictionary<string, string[]>();
                    loadedFrom = file;
                    if (File.Exists(file))
                    {
                        try { values = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file)) ?? values; }
                        catch (Exception e) { Debug.LogError("PlayerPrefs file unreadable: " + e.Message); }
                    }
                }
                return values;
            }
        }

        static void Set(string key, string kind, string value) { lock (gate) Values[key] = new[] { kind, value }; }
        static string Get(string key, string kind)
        {
            lock (gate)
            {
                string[] v;
                return Values.TryGetValue(key, out v) && v[0] == kind ? v[1] : null;
            }
        }

        public static void SetInt(string key, int value) { Set(key, "i", value.ToString(CultureInfo.InvariantCulture)); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key, "i"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Set(key, "f", value.ToString("R", CultureInfo.InvariantCulture)); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { string v = Get(key, "f"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Set(key, "s", value ?? ""); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, "s") ?? defaultValue; }
        public static bool HasKey(string key) { lock (gate) return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (gate) Values.Remove(key); }
        /// <summary>Removes every key (the file is rewritten at the next Save, as Unity does).</summary>
        public static void DeleteAll() { lock (gate) Values.Clear(); }
        /// <summary>Writes every key to the file.</summary>
        public static void Save()
        {
            lock (gate)
            {
                string file = FilePath;
                Dictionary<string, string[]> v = Values;
                string tmp = file + ".tmp";
                File.WriteAllText(tmp, JsonSerializer.Serialize(v));
                File.Move(tmp, file, true);
            }
        }
    }
}
