// Stand-in for the Xamarin.Essentials package: Preferences, a key/value store kept in the file
// "preferences.txt" of the data folder (RALLANIX_DATA_DIR, else LocalApplicationData/Rallanix),
// so values survive a restart of the process.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Xamarin.Essentials
{
    /// <summary>
    /// All preferences sit as text in one static dictionary loaded from the data folder's file, and
    /// every change rewrites the whole file through a .tmp file. Typed values are written as
    /// invariant-culture text and parsed back on read, so a value that does not parse as the
    /// requested type gives the default; for example, Set(k, "x") then Get(k, 0) returns 0.
    /// </summary>
    public static class Preferences
    {
        static readonly object gate = new object();
        static Dictionary<string, string> values;
        static string loadedFrom;

        public static bool ContainsKey(string key)
        {
            lock (gate)
                return Load().ContainsKey(key);
        }

        public static void Remove(string key)
        {
            lock (gate)
            {
                if (Load().Remove(key))
                    Save();
            }
        }

        public static void Clear()
        {
            lock (gate)
            {
                Load().Clear();
                Save();
            }
        }

        public static string Get(string key, string defaultValue) =>
            Read(key, out var v) ? v : defaultValue;

        public static bool Get(string key, bool defaultValue) =>
            Read(key, out var v) && bool.TryParse(v, out var b) ? b : defaultValue;

        public static int Get(string key, int defaultValue) =>
            Read(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;

        public static long Get(string key, long defaultValue) =>
            Read(key, out var v) && long.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var l) ? l : defaultValue;

        public static double Get(string key, double defaultValue) =>
            Read(key, out var v) && double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : defaultValue;

        public static void Set(string key, string value)
        {
            if (value == null)
                Remove(key);
            else
                Write(key, value);
        }

        public static void Set(string key, bool value) => Write(key, value.ToString());

        public static void Set(string key, int value) => Write(key, value.ToString(CultureInfo.InvariantCulture));

        public static void Set(string key, long value) => Write(key, value.ToString(CultureInfo.InvariantCulture));

        public static void Set(string key, double value) => Write(key, value.ToString("R", CultureInfo.InvariantCulture));

        static bool Read(string key, out string value)
        {
            lock (gate)
                return Load().TryGetValue(key, out value);
        }

        static void Write(string key, string value)
        {
            lock (gate)
            {
                Load()[key] = value;
                Save();
            }
        }

        static string FilePath => System.IO.Path.Combine(FileSystem.AppDataDirectory, "preferences.txt");

        // Reloads when the data folder changed since the last read.
        static Dictionary<string, string> Load()
        {
            var path = FilePath;
            if (values != null && loadedFrom == path)
                return values;
            values = new Dictionary<string, string>();
            loadedFrom = path;
            if (File.Exists(path))
            {
                foreach (var line in File.ReadAllLines(path, Encoding.UTF8))
                {
                    var tab = line.IndexOf('\t');
                    if (tab > 0)
                        values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                }
            }
            return values;
        }

        static void Save()
        {
            var sb = new StringBuilder();
            foreach (var pair in values)
                sb.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
            var tmp = loadedFrom + ".tmp";
            File.WriteAllText(tmp, sb.ToString(), Encoding.UTF8);
            if (File.Exists(loadedFrom))
                File.Delete(loadedFrom);
            File.Move(tmp, loadedFrom);
        }

        static string Escape(string s) =>
            s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                var c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    var n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
