// Stand-in for the Xam.Plugins.Settings package: the ISettings members the app calls (string values).
namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        bool AddOrUpdateValue(string key, string value, string fileName = null);

        string GetValueOrDefault(string key, string defaultValue, string fileName = null);

        void Remove(string key, string fileName = null);

        void Clear(string fileName = null);

        bool Contains(string key, string fileName = null);
    }
}
