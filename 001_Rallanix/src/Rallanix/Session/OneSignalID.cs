/*
 * Keeps the push ids in the Plugin.Settings store, so they last across launches. The single
 * instance holds no fields and reads or writes the store on each access.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Rallanix.Session
{
    /// <summary>
    /// The push ids of this device, and per username whether the player id was sent.
    /// </summary>
    public class OneSignalID
    {
        public static OneSignalID Instance { get; } = new OneSignalID();

        private static ISettings AppSettings => CrossSettings.Current;

        private OneSignalID()
        {
        }

        public string PlayerID
        {
            // An id that was never stored reads as an empty string, not null.
            get => AppSettings.GetValueOrDefault("onesignal-player", string.Empty);
            set => AppSettings.AddOrUpdateValue("onesignal-player", value);
        }

        public string RegistrationID
        {
            get => AppSettings.GetValueOrDefault("onesignal-registration", string.Empty);
            set => AppSettings.AddOrUpdateValue("onesignal-registration", value);
        }

        public string GetPlayerID(string username)
        {
            // Each username has its own key, e.g. "u1" uses "onesignal-sent-u1"; a username with
            // no stored value reads as empty.
            return AppSettings.GetValueOrDefault("onesignal-sent-" + username, string.Empty);
        }

        public void SetPlayerID(string username, string value)
        {
            AppSettings.AddOrUpdateValue("onesignal-sent-" + username, value);
        }
    }
}
