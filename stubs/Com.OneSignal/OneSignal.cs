// Stand-in for the OneSignal package: OneSignal.Current keeps what the app's init chain registers.
// IdsAvailable calls back with a player id and push token generated once and kept in
// "onesignal.txt" of the data folder (RALLANIX_DATA_DIR, else LocalApplicationData/Rallanix).
// Device hook: OneSignal.DeliverNotification(...) delivers a received or an opened notification to
// the handlers the app registered (on the Forms main thread when a platform is installed).
using System;
using System.Collections.Generic;
using System.IO;
using Com.OneSignal.Abstractions;
using Xamarin.Forms;

namespace Com.OneSignal
{
    public static class OneSignal
    {
        static readonly Lazy<OneSignalImplementation> current = new Lazy<OneSignalImplementation>(() => new OneSignalImplementation());

        public static IOneSignal Current => current.Value;

        /// <summary>
        /// Delivers a push: to the NotificationOpened handler when opened is true (the user tapped
        /// it), else to the NotificationReceived handler. Returns false when no such handler is set.
        /// </summary>
        public static bool DeliverNotification(bool opened, Dictionary<string, object> additionalData, string title = null, string body = null)
        {
            var notification = new OSNotification
            {
                isAppInFocus = !opened,
                shown = true,
                payload = new OSNotificationPayload
                {
                    notificationID = Guid.NewGuid().ToString(),
                    title = title,
                    body = body,
                    additionalData = additionalData
                }
            };
            return current.Value.Deliver(notification, opened);
        }
    }

    public class OneSignalImplementation : IOneSignal, IBuilderTarget
    {
        readonly object gate = new object();
        NotificationReceived received;
        NotificationOpened opened;

        public LOG_LEVEL LogLevel { get; private set; } = LOG_LEVEL.WARN;

        public LOG_LEVEL VisualLevel { get; private set; } = LOG_LEVEL.NONE;

        public string AppId { get; private set; }

        public bool Initialized { get; private set; }

        public bool RegisteredForPush { get; private set; }

        public OSInFocusDisplayOption InFocusDisplayOption { get; private set; }

        public IReadOnlyDictionary<string, bool> Settings { get; private set; } = new Dictionary<string, bool>();

        public void SetLogLevel(LOG_LEVEL logLevel, LOG_LEVEL visualLevel)
        {
            LogLevel = logLevel;
            VisualLevel = visualLevel;
        }

        public Builder StartInit(string appId) => new Builder(this, appId);

        void IBuilderTarget.EndInit(Builder builder)
        {
            lock (gate)
            {
                AppId = builder.AppId;
                received = builder.Received;
                opened = builder.Opened;
                Settings = new Dictionary<string, bool>(builder.SettingsValues);
                InFocusDisplayOption = builder.DisplayOption;
                Initialized = true;
            }
        }

        public void IdsAvailable(IdsAvailableCallback callback)
        {
            var ids = Ids();
            callback?.Invoke(ids[0], ids[1]);
        }

        public void RegisterForPushNotifications() => RegisteredForPush = true;

        internal bool Deliver(OSNotification notification, bool isOpened)
        {
            Action run;
            lock (gate)
            {
                if (isOpened)
                {
                    var handler = opened;
                    run = handler == null ? (Action)null : () => handler(new OSNotificationOpenedResult { notification = notification });
                }
                else
                {
                    var handler = received;
                    run = handler == null ? (Action)null : () => handler(notification);
                }
            }
            if (run == null)
                return false;
            bool invokeRequired;
            try
            {
                invokeRequired = Device.IsInvokeRequired;
            }
            catch (InvalidOperationException)
            {
                invokeRequired = false; // no Forms platform installed: run on the caller's thread
            }
            if (invokeRequired)
                Device.BeginInvokeOnMainThread(run);
            else
                run();
            return true;
        }

        // [player id, push token], generated once and kept across restarts.
        string[] Ids()
        {
            var dir = Xamarin.Essentials.FileSystem.AppDataDirectory;
            var path = Path.Combine(dir, "onesignal.txt");
            lock (gate)
            {
                if (File.Exists(path))
                {
                    var lines = File.ReadAllLines(path);
                    if (lines.Length >= 2 && lines[0].Length > 0 && lines[1].Length > 0)
                        return new[] { lines[0], lines[1] };
                }
                var ids = new[] { Guid.NewGuid().ToString(), Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N") };
                File.WriteAllLines(path, ids);
                return ids;
            }
        }
    }
}
