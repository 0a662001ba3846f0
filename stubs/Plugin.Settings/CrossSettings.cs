// Stand-in for the Xam.Plugins.Settings package: CrossSettings.Current, a persistent string
// key/value store. Each fileName (default "settings") is one file "<fileName>.settings.txt" in the
// data folder (RALLANIX_DATA_DIR, else LocalApplicationData/Rallanix); values survive restarts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    /// <summary>
    /// CrossSettings.Current lazily creates one SettingsImplementation that all callers share. It
    /// loads each file's pairs into memory once per path and rewrites the whole file through a .tmp
    /// file after every change, whereas the package writes to the platform's own preference
    /// storage. AddOrUpdateValue with a null value removes the key, and it returns false when
    /// nothing changed.
    /// </summary>
    public static class CrossSettings
    {
        static readonly Lazy<ISettings> implementation = new Lazy<ISettings>(() => new SettingsImplementation());

        public static bool IsSupported => true;

        public static ISettings Current => implementation.Value;
    }

    public class SettingsImplementation : ISettings
    {
        readonly object gate = new object();
        readonly Dictionary<string, Dictionary<string, string>> files = new Dictionary<string, Dictionary<string, string>>();

        public bool AddOrUpdateValue(string key, string value, string fileName = null)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            lock (gate)
            {
                var path = PathOf(fileName);
                var store = Load(path);
                if (value == null)
                {
                    if (!store.Remove(key))
                        return false;
                }
                else
                {
                    if (store.TryGetValue(key, out var old) && old == value)
                        return false;
                    store[key] = value;
                }
                Save(path, store);
                return true;
            }
        }

        public string GetValueOrDefault(string key, string defaultValue, string fileName = null)
        {
            lock (gate)
                return Load(PathOf(fileName)).TryGetValue(key, out var value) ? value : defaultValue;
        }

        public void Remove(string key, string fileName = null)
        {
            lock (gate)
            {
                var path = PathOf(fileName);
                var store = Load(path);
                if (store.Remove(key))
                    Save(path, store);
            }
        }

        public void Clear(string fileName = null)
        {
            lock (gate)
            {
                var path = PathOf(fileName);
                var store = Load(path);
                store.Clear();
                Save(path, store);
            }
        }

        public bool Contains(string key, string fileName = null)
        {
            lock (gate)
                return Load(PathOf(fileName)).ContainsKey(key);
        }

        static string PathOf(string fileName)
        {
            var dir = Xamarin.Essentials.FileSystem.AppDataDirectory;
            var name = string.IsNullOrWhiteSpace(fileName) ? "settings" : fileName;
            foreach (var c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            return Path.Combine(dir, name + ".settings.txt");
        }

        // Keyed by full path, so a changed data folder is read afresh.
        Dictionary<string, string> Load(string path)
        {
            if (files.TryGetValue(path, out var store))
                return store;
            store = new Dictionary<string, string>();
            if (File.Exists(path))
            {
                foreach (var line in File.ReadAllLines(path, Encoding.UTF8))
                {
                    var tab = line.IndexOf('\t');
                    if (tab > 0)
                        store[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                }
            }
            files[path] = store;
            return store;
        }

        static void Save(string path, Dictionary<string, string> store)
        {
            var sb = new StringBuilder();
            foreach (var pair in store)
                sb.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
            var tmp = path + ".tmp";
            File.WriteAllText(tmp, sb.ToString(), Encoding.UTF8);
            if (File.Exists(path))
                File.Delete(path);
            File.Move(tmp, path);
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
