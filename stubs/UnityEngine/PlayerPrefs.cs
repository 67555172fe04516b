// Stand-in for the Unity engine's PlayerPrefs: kept in memory and in the file EngineHost.PlayerPrefsPath names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
        static bool s_dirty;
        static string s_deviceId;

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        /// <summary>
        /// The overloads that take a default are private here for GetInt and GetFloat, so callers
        /// always get 0 for a missing key, unlike Unity, where GetInt(key, defaultValue) and
        /// GetFloat(key, defaultValue) are public.
        /// </summary>
        static int GetInt(string key, int defaultValue) { object v; return s_values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        static float GetFloat(string key, float defaultValue) { object v; return s_values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { object v; return s_values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }

        public static bool HasKey(string key) { return s_values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (s_values.Remove(key)) s_dirty = true; }

        static void Set(string key, object value) { s_values[key] = value; s_dirty = true; }

        // The host's side: the file is read when the path is set and written at the end of a frame that changed it.
        internal static string s_path;

        internal static string Path
        {
            get { return s_path; }
            set
            {
                s_path = value;
                s_values.Clear();
                s_deviceId = null;
                s_dirty = false;
                if (value != null && File.Exists(value)) Load(value);
            }
        }

        internal static void Flush(bool force)
        {
            if (s_path == null || !(s_dirty || force)) return;
            StringBuilder sb = new StringBuilder();
            if (s_deviceId != null) sb.Append("#device\t").Append(Escape(s_deviceId)).Append('\n');
            foreach (KeyValuePair<string, object> p in s_values)
            {
                string kind = p.Value is int ? "i" : p.Value is float ? "f" : "s";
                string val = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
                sb.Append(kind).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(val)).Append('\n');
            }
            string dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(s_path));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(s_path, sb.ToString());
            s_dirty = false;
        }

        static void Load(string path)
        {
            foreach (string line in File.ReadAllLines(path))
            {
                string[] f = line.Split('\t');
                if (f.Length == 2 && f[0] == "#device") { s_deviceId = Unescape(f[1]); continue; }
                if (f.Length != 3) continue;
                string key = Unescape(f[1]), val = Unescape(f[2]);
                if (f[0] == "i") s_values[key] = int.Parse(val, CultureInfo.InvariantCulture);
                else if (f[0] == "f") s_values[key] = float.Parse(val, CultureInfo.InvariantCulture);
                else s_values[key] = val;
            }
        }

        static string s_processDeviceId;

        internal static string DeviceId()
        {
            if (s_path == null) return s_processDeviceId ?? (s_processDeviceId = Guid.NewGuid().ToString("N"));
            if (s_deviceId == null)
            {
                s_deviceId = Guid.NewGuid().ToString("N");
                s_dirty = true;
            }
            return s_deviceId;
        }

        internal static void ResetMemory()
        {
            if (s_path != null) Path = s_path;
            else { s_values.Clear(); s_dirty = false; }
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }

    public static partial class EngineHost
    {
        // The PlayerPrefs file (null: memory only). Setting it loads the file.
        public static string PlayerPrefsPath { get { return PlayerPrefs.Path; } set { PlayerPrefs.Path = value; } }
    }
}
