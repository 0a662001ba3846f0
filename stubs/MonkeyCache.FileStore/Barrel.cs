// Stand-in for the MonkeyCache.FileStore package: Barrel, a file cache with an expiry per entry.
// Entries live as one file each under "barrel" in the data folder (RALLANIX_DATA_DIR, else
// LocalApplicationData/Rallanix), so they survive restarts. Data is stored as Json.NET text with its
// type names; Get returns the value (expired or not) or default; IsExpired is true for a missing key
// or once the expiry (UtcNow + expireIn at Add) has passed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace MonkeyCache.FileStore
{
    /// <summary>
    /// Keeps every entry in memory, filled from the entry files on first use and refilled only when
    /// the data folder changes, and writes each Add through to one file named by the SHA-256 hex of
    /// its key. Files another process writes after loading stay unseen until such a refill.
    /// </summary>
    public class Barrel : IBarrel
    {
        static readonly Lazy<Barrel> current = new Lazy<Barrel>(() => new Barrel());

        /// <summary>Set by the Android head; kept for its callers, the folder does not depend on it.</summary>
        public static string ApplicationId { get; set; } = string.Empty;

        public static IBarrel Current => current.Value;

        static readonly JsonSerializerSettings defaultSettings = new JsonSerializerSettings
        {
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            TypeNameHandling = TypeNameHandling.All
        };

        class Entry
        {
            public string Key;
            public string Contents;
            public DateTime ExpirationDate;
            public string ETag;
        }

        readonly object gate = new object();
        Dictionary<string, Entry> entries;
        string loadedFrom;

        Barrel()
        {
        }

        public void Add<T>(string key, T data, TimeSpan expireIn, string eTag = null, JsonSerializerSettings jsonSerializationSettings = null)
        {
            CheckKey(key);
            var contents = data as string ?? JsonConvert.SerializeObject(data, jsonSerializationSettings ?? defaultSettings);
            var entry = new Entry { Key = key, Contents = contents, ExpirationDate = DateTime.UtcNow.Add(expireIn), ETag = eTag };
            lock (gate)
            {
                var dir = Load();
                entries[key] = entry;
                var sb = new StringBuilder();
                sb.Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(key))).Append('\n');
                sb.Append(entry.ExpirationDate.Ticks.ToString(CultureInfo.InvariantCulture)).Append('\n');
                // The ETag line is "-" for none, or "+" then Base64 text, so Load can tell a null
                // ETag from an empty one.
                sb.Append(eTag == null ? "-" : "+" + Convert.ToBase64String(Encoding.UTF8.GetBytes(eTag))).Append('\n');
                sb.Append(contents);
                var path = FileOf(dir, key);
                File.WriteAllText(path + ".tmp", sb.ToString(), Encoding.UTF8);
                if (File.Exists(path))
                    File.Delete(path);
                File.Move(path + ".tmp", path);
            }
        }

        public T Get<T>(string key, JsonSerializerSettings jsonSettings = null)
        {
            CheckKey(key);
            Entry entry;
            lock (gate)
            {
                Load();
                if (!entries.TryGetValue(key, out entry))
                    return default(T);
            }
            if (typeof(T) == typeof(string))
                return (T)(object)entry.Contents;
            return JsonConvert.DeserializeObject<T>(entry.Contents, jsonSettings ?? defaultSettings);
        }

        public bool IsExpired(string key)
        {
            CheckKey(key);
            lock (gate)
            {
                Load();
                return !entries.TryGetValue(key, out var entry) || entry.ExpirationDate < DateTime.UtcNow;
            }
        }

        public bool Exists(string key)
        {
            CheckKey(key);
            lock (gate)
            {
                Load();
                return entries.ContainsKey(key);
            }
        }

        public DateTime? GetExpiration(string key)
        {
            CheckKey(key);
            lock (gate)
            {
                Load();
                return entries.TryGetValue(key, out var entry) ? entry.ExpirationDate : (DateTime?)null;
            }
        }

        public string GetETag(string key)
        {
            CheckKey(key);
            lock (gate)
            {
                Load();
                return entries.TryGetValue(key, out var entry) ? entry.ETag : null;
            }
        }

        public void Empty(params string[] key)
        {
            lock (gate)
            {
                var dir = Load();
                foreach (var k in key)
                {
                    CheckKey(k);
                    entries.Remove(k);
                    var path = FileOf(dir, k);
                    if (File.Exists(path))
                        File.Delete(path);
                }
            }
        }

        public void EmptyExpired()
        {
            string[] expired;
            lock (gate)
            {
                Load();
                var now = DateTime.UtcNow;
                expired = entries.Values.Where(e => e.ExpirationDate < now).Select(e => e.Key).ToArray();
            }
            Empty(expired);
        }

        public void EmptyAll()
        {
            lock (gate)
            {
                var dir = Load();
                entries.Clear();
                foreach (var file in Directory.GetFiles(dir, "*.entry"))
                    File.Delete(file);
            }
        }

        static void CheckKey(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentException("Key can not be null or empty.", nameof(key));
        }

        static string Folder
        {
            get
            {
                var dir = Xamarin.Essentials.FileSystem.AppDataDirectory;
                dir = Path.Combine(dir, "barrel");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        static string FileOf(string dir, string key)
        {
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
                return Path.Combine(dir, string.Concat(hash.Select(b => b.ToString("x2"))) + ".entry");
            }
        }

        // Reads every entry file; again only when the data folder changed. Caller holds the lock.
        string Load()
        {
            var dir = Folder;
            if (entries != null && loadedFrom == dir)
                return dir;
            entries = new Dictionary<string, Entry>();
            loadedFrom = dir;
            foreach (var file in Directory.GetFiles(dir, "*.entry"))
            {
                try
                {
                    var text = File.ReadAllText(file, Encoding.UTF8);
                    // Splits into at most four parts so newlines inside the contents stay in
                    // lines[3]; a file with only the key, ticks and ETag lines gives three parts
                    // and is skipped.
                    var lines = text.Split(new[] { '\n' }, 4);
                    if (lines.Length < 4)
                        continue;
                    var entry = new Entry
                    {
                        Key = Encoding.UTF8.GetString(Convert.FromBase64String(lines[0])),
                        ExpirationDate = new DateTime(long.Parse(lines[1], CultureInfo.InvariantCulture), DateTimeKind.Utc),
                        ETag = lines[2].StartsWith("+") ? Encoding.UTF8.GetString(Convert.FromBase64String(lines[2].Substring(1))) : null,
                        Contents = lines[3]
                    };
                    entries[entry.Key] = entry;
                }
                catch (FormatException)
                {
                    // A damaged entry file is skipped as if absent.
                }
            }
            return dir;
        }
    }
}
