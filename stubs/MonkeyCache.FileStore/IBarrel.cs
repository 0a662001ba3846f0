// Stand-in for the MonkeyCache.FileStore package: the cache interface behind Barrel.Current.
using System;
using Newtonsoft.Json;

namespace MonkeyCache
{
    /// <summary>
    /// Declares the cache calls that Barrel implements.
    /// </summary>
    public interface IBarrel
    {
        void Add<T>(string key, T data, TimeSpan expireIn, string eTag = null, JsonSerializerSettings jsonSerializationSettings = null);

        T Get<T>(string key, JsonSerializerSettings jsonSettings = null);

        bool IsExpired(string key);

        bool Exists(string key);

        DateTime? GetExpiration(string key);

        string GetETag(string key);

        void Empty(params string[] key);

        void EmptyExpired();

        void EmptyAll();
    }
}
