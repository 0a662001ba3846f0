/*
 * Holds the app shell's state: version text, a command that jumps to a home sub-route, and a
 * logout routine that wipes the session before showing the login page. The navigation and logout
 * flows both set Block, wait 150 ms, do their work and then clear Block, so bound UI can show a
 * busy state. The static Instance property holds a shared instance created when the type is first
 * used, and that construction runs the constructor's preference and version-tracking side effects.
 */
using Rallanix.Common;
using Rallanix.DynamicResources;
using Rallanix.Model.Main;
using Rallanix.Model.Notifications;
using Rallanix.Model.Profile;
using Rallanix.Model.Session;
using Rallanix.Session;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Rallanix.Model.PrizeCatalog;
using MonkeyCache.FileStore;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    public class AppShellViewModel : BaseViewModel
    {
        public string CurrentVersion { get; set; }
        public string CurrentBuild { get; set; }

        public Dictionary<string, string> RoutesCMS = new Dictionary<string, string>()
        {
            { "my_account", "MyAccountPage" }
        };

        public AppShellViewModel()
        {
            LogoutCommand = new Command(async () => await CloseSession());
            GoToCommand = new Command<string>(async (s) =>
            {
                Shell.Current.FlyoutIsPresented = false;
                Block = true;
                // The stack is read only after this pause, once the flyout has been told to close.
                await Task.Delay(150);
                var _navigation = Shell.Current.Navigation;
                // With n set to one less than the stack count, the loop removes count minus 2
                // pages. A 5-page stack gives n = 4 and three removals, leaving the root and the
                // top page. Stacks of 2 or fewer pages are left alone.
                for (int n = _navigation.NavigationStack.Count - 1, i = 1; i < n; i++)
                {
                    // Removing the second-to-last page each time peels away the pages under the
                    // current top page but keeps that top page.
                    _navigation.RemovePage(_navigation.NavigationStack[_navigation.NavigationStack.Count - 2]);
                }
                await Shell.Current.GoToAsync($"//home/{s}");
                Block = false;
            });
            
            Preferences.Remove("ModalClosed");

            // Track records the current version and build before they are read below.
            VersionTracking.Track();

            CurrentVersion = VersionTracking.CurrentVersion;
            CurrentBuild = VersionTracking.CurrentBuild;
        }

        /// <summary>
        /// For example, version "1.2" and build "7" give "Versión: 1.2 Compilación 7".
        /// </summary>
        public string Version => "Versión: " + CurrentVersion + " Compilación " + CurrentBuild;
        public ICommand LogoutCommand { get; }
        public ICommand MainPageCommand { get; }
        public ICommand SaleRegistrationCommand { get; }
        public ICommand GoToCommand { get; }
        /// <summary>
        /// The session is cleared first, then the cache barrel, the token, the static flags and the
        /// shared holders. Last of all, a new login navigation page replaces the whole shell, which
        /// discards its navigation stack.
        /// </summary>
        public async Task CloseSession()
        {
            Principal.ClearSession();
            Shell.Current.FlyoutIsPresented = false;
            Block = true;
            await Task.Delay(150);
            Barrel.Current.EmptyAll();
            TokenResource.Instance.ClearCustomerAreaToken();
            MainViewModel.ModalAlreadyShowed = false;
            MainViewModel.PrizeAlreadyShowed = false;
            GalleryHandler.Current.Gallery = null;
            CustomerProfile.Instance.CleanCustomer();
            DynamicMenu.Current.CleanMenuOptions();
            Cart.Current.CleanCart();
            CustomerProfile.Instance.CleanCustomer();
            PrizeStatusViewModel.ReInitStatus();
            TransactionViewModel.ReInitStatus();
            TransactionSellerViewModel.ReInitStatus();
            NotificationsList.Current.Notifications.Clear();
            PrizesHolder.Instance.PrizesComplete.Clear();
            PrizesHolder.Instance.CategoryList.Clear();
            PrizesHolder.Instance.CatalogList.Clear();
            PrizesHolder.Instance.PrizeNameList.Clear();
            Application.Current.MainPage = new NavigationPage(global::Rallanix.Login.LoginPage);
            Block = false;
        }
        public static AppShellViewModel Instance { get; } = new AppShellViewModel();
    }
}
