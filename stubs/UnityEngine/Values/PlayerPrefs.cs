// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in playerprefs.txt under Application.persistentDataPath. Not the real engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Values live in memory until Save writes them to the file. The file is (re)read whenever
    /// Application.persistentDataPath differs from the folder last read. One line per key:
    /// type (i, f or s), tab, escaped key, tab, escaped value.
    /// </summary>
    public static class PlayerPrefs
    {
        const string FileName = "playerprefs.txt";
        static string _path;
        static Dictionary<string, object> _data;

        static Dictionary<string, object> Data
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, FileName);
                if (_data != null && path == _path) return _data;
                // Changing Application.persistentDataPath drops any values not yet saved and loads
                // the new folder's file instead. Unity's PlayerPrefs storage does not follow that
                // folder.
                _path = path; _data = new Dictionary<string, object>();
                if (!File.Exists(path)) return _data;
                foreach (var line in File.ReadAllLines(path, Encoding.UTF8))
                {
                    var p = line.Split('\t');
                    if (p.Length != 3) continue;
                    string key = Unescape(p[1]), v = Unescape(p[2]);
                    _data[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                        : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                }
                return _data;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length) { c = s[++i]; c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c; }
                sb.Append(c);
            }
            return sb.ToString();
        }

        static T Get<T>(string key, T defaultValue) => Data.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Data[key] = value;
        public static void SetFloat(string key, float value) => Data[key] = value;
        public static void SetString(string key, string value) => Data[key] = value ?? "";

        /// <summary>Writes all values to the file, creating the folder.</summary>
        public static void Save()
        {
            // Only this call writes the file. Unity also saves PlayerPrefs on its own when the
            // application quits.
            var data = Data;
            var sb = new StringBuilder();
            foreach (var kv in data)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, sb.ToString(), new UTF8Encoding(false));
        }
    }
}
