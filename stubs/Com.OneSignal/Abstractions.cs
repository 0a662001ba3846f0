// Stand-in for the OneSignal package: the abstractions the app uses (the fluent init chain, the
// notification types with their lowercase fields, the log level and in-focus options).
using System.Collections.Generic;

namespace Com.OneSignal.Abstractions
{
    public enum LOG_LEVEL
    {
        NONE,
        FATAL,
        ERROR,
        WARN,
        INFO,
        DEBUG,
        VERBOSE
    }

    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }

    public delegate void NotificationReceived(OSNotification notification);

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    public class OSNotificationPayload
    {
        public string notificationID;
        public string title;
        public string body;
        public Dictionary<string, object> additionalData;
    }

    public class OSNotification
    {
        public bool isAppInFocus;
        public bool shown;
        public OSNotificationPayload payload;
    }

    public class OSNotificationOpenedResult
    {
        public OSNotification notification;
    }

    public interface IOneSignal
    {
        void SetLogLevel(LOG_LEVEL logLevel, LOG_LEVEL visualLevel);

        /// <summary>
        /// Declares only these four members; the OneSignal SDK's IOneSignal has many more, such as
        /// SendTag and SetSubscription, which this stub cannot serve.
        /// </summary>
        Builder StartInit(string appId);

        void IdsAvailable(IdsAvailableCallback callback);

        void RegisterForPushNotifications();
    }

    /// <summary>The init chain; EndInit hands what was set to the OneSignal instance.</summary>
    public class Builder
    {
        readonly IBuilderTarget target;

        internal Builder(IBuilderTarget target, string appId)
        {
            this.target = target;
            AppId = appId;
        }

        public string AppId { get; }

        internal NotificationReceived Received { get; private set; }

        internal NotificationOpened Opened { get; private set; }

        internal Dictionary<string, bool> SettingsValues { get; private set; } = new Dictionary<string, bool>();

        internal OSInFocusDisplayOption DisplayOption { get; private set; } = OSInFocusDisplayOption.InAppAlert;

        public Builder HandleNotificationReceived(NotificationReceived handler)
        {
            Received = handler;
            return this;
        }

        public Builder HandleNotificationOpened(NotificationOpened handler)
        {
            Opened = handler;
            return this;
        }

        public Builder Settings(Dictionary<string, bool> settings)
        {
            SettingsValues = settings ?? new Dictionary<string, bool>();
            return this;
        }

        public Builder InFocusDisplaying(OSInFocusDisplayOption display)
        {
            DisplayOption = display;
            return this;
        }

        public void EndInit() => target.EndInit(this);
    }

    interface IBuilderTarget
    {
        void EndInit(Builder builder);
    }
}
