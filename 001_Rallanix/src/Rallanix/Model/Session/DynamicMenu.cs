/*
 * Keeps the app's menu definitions in one shared instance reached through Current, fetched from
 * the Menus controller under the configured CMS key. SearchMenuOptions loads the side menu into
 * MenuJSON and then recomputes the ShowPrizes and ShowNotification flags from it.
 * SearchMenuMainOptions loads the home menu into MenuJSONMain and touches no flags.
 * CleanMenuOptions drops both menus but leaves the flags as they were until a later search or a
 * direct call to HasCatalogPrize or HasNotifications.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rallanix.Configuration;
using Rallanix.Rest;
using Rallanix.ViewModels;

namespace Rallanix.Model.Session
{
    public class DynamicMenu : BaseNotificationChangedModel
    {
        public MenuJSON MenuJSON { get; set; }
        public MenuJSON MenuJSONMain { get; set; }
        public bool _showNotification = false;
        public bool ShowNotification { get => _showNotification; set { _showNotification = value; OnPropertyChanged(nameof(ShowNotification)); } }

        public bool _showPrizes = false;
        public bool ShowPrizes { get => _showPrizes; set { _showPrizes = value; OnPropertyChanged(nameof(ShowPrizes)); } }


        /// <summary>
        /// Single shared instance; the private constructor stops other code from creating a second
        /// one.
        /// </summary>
        public static DynamicMenu Current { get; } = new DynamicMenu();

        private DynamicMenu()
        {

        }

        public void CleanMenuOptions()
        {
            MenuJSON = null;
            MenuJSONMain = null;
        }

        public async Task SearchMenuOptions(string category)
        {
            // Category comes from the caller, while Type is the configured side-menu value; the
            // home-menu search differs only in using MenuHome.
            HttpHelper<MenuJSON> service = new HttpHelper<MenuJSON>();
            var response = await service.GetRestServiceDataAsync(key: Configuration.Configuration.Instance.CMS,
                                                                controller: "Menus",
                                                                queryParameters: new Dictionary<string, string> {
                                                                    { "Category",category},
                                                                    {"Type",Configuration.Configuration.Instance.MenuLateral }
                                                                });

            // A null response leaves MenuJSON null, and the flag checks below then report false.
            MenuJSON = response;
            // These run after the assignment so the flags describe the response just stored.
            HasCatalogPrize();
            HasNotifications();        
        }
        public async Task SearchMenuMainOptions(string category)
        {
            HttpHelper<MenuJSON> service = new HttpHelper<MenuJSON>();
            var response = await service.GetRestServiceDataAsync(key: Configuration.Configuration.Instance.CMS,
                                                                controller: "Menus",
                                                                queryParameters: new Dictionary<string, string> {
                                                                    { "Category",category},
                                                                    {"Type",Configuration.Configuration.Instance.MenuHome }
                                                                });

            MenuJSONMain = response;
        }


        public bool HasNotifications()
        {
            // The null-conditional chain makes a missing menu or item list count as false; the
            // section match is an exact, case-sensitive comparison.
            bool result = MenuJSON?.response?.Find(it => it.MenuSectionApp == "notifications") != null;
            ShowNotification = result;
            return result;
        }

        public bool HasCatalogPrize()
        {
            bool result = MenuJSON?.response?.Find(it => it.MenuSectionApp == "catalog") != null;
            ShowPrizes = result;
            return result;
        }


    }
}
