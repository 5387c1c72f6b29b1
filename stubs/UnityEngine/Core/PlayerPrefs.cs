// Stands in for Unity's engine types: PlayerPrefs (one file under Application.persistentDataPath).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        static Dictionary<string, object> Values { get { if (values == null) Load(); return values; } }

        // Reads the saved file again; unsaved changes are dropped.
        internal static void Load()
        {
            var d = new Dictionary<string, object>();
            if (File.Exists(FilePath))
                foreach (var line in File.ReadAllLines(FilePath))
                {
                    var p = line.Split('\t');
                    if (p.Length != 3) continue;
                    string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
                    d[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                }
            lock (typeof(PlayerPrefs)) values = d;
        }

        /// <summary>
        /// Values reach disk only through Save. They go to PlayerPrefs.txt as one tab-separated
        /// line per key: a type tag, then the escaped key, then the escaped value. Unity keeps them
        /// in a platform-specific store instead.
        /// </summary>
        public static void Save()
        {
            var sb = new StringBuilder();
            lock (typeof(PlayerPrefs))
                foreach (var kv in Values)
                {
                    string t = kv.Value is int ? "i" : "s";
                    string v = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                    sb.Append(t).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(v)).Append('\n');
                }
            File.WriteAllText(FilePath, sb.ToString());
        }

        static void Set(string key, object value) { lock (typeof(PlayerPrefs)) Values[key] = value; }
        static T Get<T>(string key, T def) { lock (typeof(PlayerPrefs)) return Values.TryGetValue(key, out var v) && v is T t ? t : def; }

        public static bool HasKey(string key) { lock (typeof(PlayerPrefs)) return Values.ContainsKey(key); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static string GetString(string key) { return Get(key, ""); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static int GetInt(string key) { return Get(key, 0); }
    }
}
