/*
 * Boots the Xamarin.Forms app. The constructor sets the resource culture from configuration, shows
 * either the shell or a login page depending on whether a session exists, then sets up push
 * notifications and a connectivity listener. When a push notification is received or opened, the
 * shared notification list is refreshed. An opened notification that carries a message id also
 * takes the shell to that message's detail page. App start and connectivity changes both re-run
 * session initialisation and rebuild the dynamic menu on the main thread, and going to sleep saves
 * a non-empty cart for the signed-in user.
 */
using Rallanix.Common;
using Rallanix.Configuration;
using Rallanix.Model.PrizeCatalog;
using Rallanix.Model.Notifications;
using Rallanix.Model.Persistence;
using Rallanix.Model.Profile;
using Rallanix.Resx;
using Rallanix.Session;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;
using System.Collections.Generic;
using Com.OneSignal.Abstractions;
using Com.OneSignal;
using System.Linq;
using System.Threading.Tasks;
using System.Globalization;
using System;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace Rallanix
{
    /// <summary>
    /// Application handle one start per will.
    /// </summary>
    public partial class App : Xamarin.Forms.Application
    {
        /// <summary>
        /// Init elements of app.
        /// </summary>
        public App()
        {
            InitializeComponent();
            // The culture is set before any page is built, so the pages created below resolve
            // localized strings in the configured culture.
            AppResources.Culture = new CultureInfo(Configuration.Configuration.Instance.CultureInfo);
            // With a session, the app opens straight on the shell. Without one, the login page is
            // wrapped in a NavigationPage so it has a navigation stack.
            if (Principal.Session)
            {
                base.MainPage = new AppShell();
            }
            else
            {
                base.MainPage = new NavigationPage(Login.LoginPage);
            }
            // These two calls run after MainPage is assigned, whether or not a session exists.
            OneSignalRegistration();
            RegisterConnectionObserver();
        }

        /// <summary>
        /// Register a device to send push notifications.
        /// </summary>
        private void OneSignalRegistration()
        {
            // The first argument is the device log level (verbose) and the second is the visual
            // alert level (none).
            OneSignal.Current.SetLogLevel(LOG_LEVEL.VERBOSE, LOG_LEVEL.NONE);
            // Auto-prompt is turned off here, and the RegisterForPushNotifications call at the end
            // requests registration explicitly. Notifications that arrive while the app is in
            // focus are shown as normal notifications.
            OneSignal.Current
                .StartInit(Configuration.Configuration.Instance.OneSignalAppId)
                .HandleNotificationReceived(HandleNotificationReceived)
                .HandleNotificationOpened(HandleNotificationOpened)
                .Settings(new Dictionary<string, bool>
                {
                    {"kOSSettingsKeyAutoPrompt", false},
                    {"kOSSettingsKeyInAppLaunchURL", false}
                })
                .InFocusDisplaying(OSInFocusDisplayOption.Notification)
                .EndInit();
            OneSignal.Current.IdsAvailable((playerID, pushToken) =>
            {
                // The ids are stored only when a push token exists. With no token, any previously
                // stored ids are left as they were.
                if (pushToken != null)
                {
                    OneSignalID.Instance.PlayerID = playerID;
                    OneSignalID.Instance.RegistrationID = pushToken;
                }
            });
            OneSignal.Current.RegisterForPushNotifications();
        }

        /// <summary>
        /// Triggers when a notification is recived.
        /// </summary>
        /// <param name="notification"></param>
        private static async void HandleNotificationReceived(OSNotification notification)
        {
            // Refreshes the shared notification list so the newly received message is included.
            await NotificationsList.Current.SearchNotifications();
        }

        /// <summary>
        /// Triggers when a notification is touch.
        /// </summary>
        /// <param name="result"></param>
        private static async void HandleNotificationOpened(OSNotificationOpenedResult result)
        {
            // The flag is written before the session check, so it is set even when no session
            // exists.
            Preferences.Set("OPEN_NOTIFICATION", true);
            // Then, if there is not session, and app is not show, do nothing
            if (!Principal.Session) return;
            OSNotificationPayload payload = result.notification.payload;
            var additionalData = payload.additionalData;
            if (additionalData != null)
            {
                // Only payloads with a messageId lead to navigation, and the notification list is
                // refreshed before navigating.
                if (additionalData.ContainsKey("messageId"))
                {
                    await NotificationsList.Current.SearchNotifications();
                    var list = additionalData["messageId"];
                    string messageId = list.ToString();
                    // This is an absolute shell route from the root. For example, messageId 42
                    // gives //home/notifications/notification_detail?notificationId=42.
                    await Shell.Current.GoToAsync("//home/notifications/notification_detail?notificationId=" + messageId);
                }
            }
        }

        /// <summary>
        /// Handler internet connection changes.
        /// </summary>
        private void RegisterConnectionObserver()
        {
            CrossConnectivity.Current.ConnectivityChanged += (sender, args) =>
            {
                // The handler moves to the main thread and waits there until session
                // initialisation finishes. The menu rebuild is queued back onto the main thread
                // because it works on the shell.
                Device.BeginInvokeOnMainThread(() =>
                {
                    Task.Run(async () =>
                    {
                        if (!await Principal.InitSession(false))
                            return;
                        // Assigning Items to itself runs the Items setter again with the current
                        // list.
                        Cart.Current.Items = Cart.Current.Items;
                        Device.BeginInvokeOnMainThread(() => ((AppShell)Shell.Current).RegisterDynamicMenu());
                    }).Wait();
                });
                // This message is sent on every connectivity change, whether or not session
                // initialisation succeeded. The bool becomes the string "True" or "False".
                MessagingCenter.Send(args.IsConnected + "", "connectivityChanged", "");
            };
        }


        /// <summary>
        /// Called when the Application starts.
        /// </summary>
        protected override void OnStart()
        {
            // OnStart waits until session initialisation completes, and the dynamic menu is built
            // only when a session is established.
            Task.Run(async () =>
            {
                bool session = await Principal.InitSession(false);
                if (session)
                {
                    Device.BeginInvokeOnMainThread(() => ((AppShell)Shell.Current).RegisterDynamicMenu());
                }
            }).Wait();
        }

        /// <summary>
        /// Called when the Application sleeps.
        /// </summary>
        protected override void OnSleep()
        {
            // The cart is saved only when it has items and a username is known. ToList passes a
            // copy of the current items.
            if (Cart.Current.Items.Count > 0 && CustomerProfile.Instance.Username != null)
                CartInfo.SaveInfo(Cart.Current.Items.ToList(), CustomerProfile.Instance.Username);
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
