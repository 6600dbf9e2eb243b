// Stand-in for the Unity engine's PlayerPrefs (host stand-in, not the engine).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    // Kept in PlayerPrefs.txt under Application.persistentDataPath: one "type<TAB>key<TAB>value" a line.
    // Read at first use and again whenever the path changes; unsaved changes are written on a path change and at exit.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static string loadedDir;
        static bool loaded;
        static bool dirty;

        static PlayerPrefs()
        {
            AppDomain.CurrentDomain.ProcessExit += delegate
            {
                if (dirty)
                    Write(loadedDir);
            };
        }

        static Dictionary<string, object> Values
        {
            get
            {
                Ensure();
                return values;
            }
        }

        /// <summary>
        /// Unity keeps prefs in a platform store that does not depend on persistentDataPath. Here,
        /// when the path changes, any unsaved changes are first written to the old folder's file
        /// and then the new folder's file is read, so each path keeps its own prefs.
        /// </summary>
        static void Ensure()
        {
            string dir = Application.persistentDataPath;
            if (loaded && dir == loadedDir)
                return;
            if (loaded && dirty)
                Write(loadedDir);
            Read(dir);
        }

        static string FileIn(string dir)
        {
            return string.IsNullOrEmpty(dir) ? null : Path.Combine(dir, "PlayerPrefs.txt");
        }

        static void Read(string dir)
        {
            values = new Dictionary<string, object>();
            loadedDir = dir;
            loaded = true;
            dirty = false;
            string file = FileIn(dir);
            if (file == null || !File.Exists(file))
                return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                    continue;
                string key = Unescape(parts[1]);
                string text = Unescape(parts[2]);
                if (parts[0] == "i")
                    values[key] = int.Parse(text, CultureInfo.InvariantCulture);
                else if (parts[0] == "f")
                    values[key] = float.Parse(text, CultureInfo.InvariantCulture);
                else
                    values[key] = text;
            }
        }

        static void Write(string dir)
        {
            string file = FileIn(dir);
            if (file == null)
                return;
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in values)
            {
                string type = kv.Value is int ? "i" : (kv.Value is float ? "f" : "s");
                string text = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture)
                    : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            Directory.CreateDirectory(dir);
            File.WriteAllText(file, sb.ToString());
            dirty = false;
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
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            dirty = true;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        // A key stored with another type gives the default.
        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            dirty = true;
        }

        public static void Save()
        {
            Ensure();
            Write(loadedDir);
        }
    }
}
