using System.Threading.Tasks;
using bravovan.CustomerArea.Request;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Rallanix.DynamicResources;
using Rallanix.Model.Notifications;
using Rallanix.Model.Persistence;
using Rallanix.Model.PrizeCatalog;
using Rallanix.Model.Profile;
using Rallanix.Model.Session;
using Rallanix.WSClient.Model.Enum;
using Xamarin.Forms;

namespace Rallanix.Session
{
    /// <summary>
    /// The customer's session: keeps the credentials in the device settings, logs them in on a
    /// customer-area token and loads what the signed-in app shows (profile, menus, catalog, cart).
    /// </summary>
    public static class Principal
    {
        private const string UsernameKey = "session-username";
        private const string PasswordKey = "session-password";

        private static ISettings AppSettings => CrossSettings.Current;

        private static string Username => AppSettings.GetValueOrDefault(UsernameKey, null);
        private static string Password => AppSettings.GetValueOrDefault(PasswordKey, null);

        /// <summary>
        /// True while credentials are kept, from the login until the logout.
        /// </summary>
        public static bool Session => Username != null;

        /// <summary>
        /// Logs the kept credentials in again on the current token. A renewal only binds the new
        /// token; otherwise the profile, menus, catalog, cart and notifications are loaded too.
        /// </summary>
        public static async Task<bool> InitSession(bool forceRenew)
        {
            if (!Session)
                return false;
            var response = await Login(Username, Password);
            if (response.AnswerCode != ClientCode.CORRECT)
                return false;
            CustomerProfile.Instance.SetInfoFromCustomer(response.Customer);
            if (!forceRenew)
                await LoadSession();
            return true;
        }

        public static async Task<(bool success, string errorMessage)> InitSessionLogin(string username, string password)
        {
            var response = await Login(username, password);
            if (response.AnswerCode != ClientCode.CORRECT)
                return (false, response.Message);
            await SetToken(username, password);
            CustomerProfile.Instance.SetInfoFromCustomer(response.Customer);
            await LoadSession();
            return (true, null);
        }

        /// <summary>
        /// Keeps new credentials, as after a password change.
        /// </summary>
        public static Task SetToken(string username, string password)
        {
            AppSettings.AddOrUpdateValue(UsernameKey, username);
            AppSettings.AddOrUpdateValue(PasswordKey, password);
            return Task.CompletedTask;
        }

        public static void ClearSession()
        {
            AppSettings.Remove(UsernameKey);
            AppSettings.Remove(PasswordKey);
        }

        private static async Task<bravovan.CustomerArea.Response.LoginRP> Login(string username, string password)
        {
            var request = new LoginRQ
            {
                Session = await TokenResource.Instance.CustomerArea(),
                Username = username,
                Password = password,
                DeviceType = Device.RuntimePlatform == Device.iOS ? DeviceType.iOS : DeviceType.Android
            };
            return await request.Send();
        }

        private static async Task LoadSession()
        {
            await DynamicMenu.Current.SearchMenuOptions(CustomerProfile.Instance.Category);
            await DynamicMenu.Current.SearchMenuMainOptions(CustomerProfile.Instance.Category);
            PrizesHolder.Instance.SearchCategories();
            CartInfo.FillKart();
            await NotificationsList.Current.SearchNotifications();
        }
    }
}
