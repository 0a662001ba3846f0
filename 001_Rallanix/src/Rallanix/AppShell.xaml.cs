using System;
using System.Collections.Generic;
using Rallanix.Common;
using Rallanix.Model.Session;
using Rallanix.ViewModels;
using Rallanix.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix
{
    /// <summary>
    /// Signed-in shell: MainPage at //home, every page reached by GoToAsync as a global route, and
    /// the side menu loaded from the content service.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppShell : Shell
    {
        public AppShellViewModel ViewModel => AppShellViewModel.Instance;

        /// <summary>
        /// Side menu items added by the last RegisterDynamicMenu, removed on the next one.
        /// </summary>
        private readonly List<ShellItem> dynamicItems = new List<ShellItem>();

        public AppShell()
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }

        /// <summary>
        /// The routes are global, so they are registered once for every shell. One registration
        /// serves both the relative name and the //home/name section of the menu.
        /// </summary>
        static AppShell()
        {
            // Sections of the content service menu and of the home buttons.
            Routing.RegisterRoute("MyAccountPage", typeof(MyAccountPage));
            Routing.RegisterRoute("my_account_seller", typeof(MyAccountSellerPage));
            Routing.RegisterRoute("catalog", typeof(CategoryPage));
            Routing.RegisterRoute("notifications", typeof(NotificationsPage));
            Routing.RegisterRoute("promotions", typeof(PromotionsPage));
            Routing.RegisterRoute("news", typeof(NewsPage));
            Routing.RegisterRoute("contact", typeof(ContactPage));
            Routing.RegisterRoute("terms", typeof(TermsPage));
            Routing.RegisterRoute("privacy", typeof(PrivacyPage));
            Routing.RegisterRoute("customer_registration", typeof(CustomerRegistrationPage));
            Routing.RegisterRoute("sale_registration", typeof(SaleRegistrationPage));
            Routing.RegisterRoute("ticket_registration", typeof(TicketRegistration));
            Routing.RegisterRoute("ticket_registration_seller", typeof(TicketRegistrationSeller));
            Routing.RegisterRoute("success", typeof(SuccessPage));

            // Pages opened from other pages.
            Routing.RegisterRoute("kart", typeof(PrizeCartPage));
            Routing.RegisterRoute("prize_detail", typeof(CatalogDetailPage));
            Routing.RegisterRoute("catalog_prize", typeof(CatalogPage));
            Routing.RegisterRoute("delivery_data", DeliveryPage());
            Routing.RegisterRoute("prize_status", typeof(PrizeStatusPage));
            Routing.RegisterRoute("review", typeof(ReviewPage));
            Routing.RegisterRoute("review_success", typeof(ReviewSuccessPage));
            Routing.RegisterRoute("modal_reviews", typeof(ModalReviewsPage));
            Routing.RegisterRoute("direct_prize", typeof(Views.DirectPrizes.DirectPrizesListPage));
            Routing.RegisterRoute("TransasctionsPage", typeof(TransasctionsPage));
            Routing.RegisterRoute("movements_seller", typeof(TransasctionsSellerPage));
            Routing.RegisterRoute("EditProfilePage", CountryInfo.Instance.Name == CountryInfo.CountryApp.ARG ? typeof(EditProfileArgPage) : typeof(EditProfilePage));
            Routing.RegisterRoute("notification_detail", typeof(NotificationDetailPage));
            Routing.RegisterRoute("news_detail", typeof(NewsDetailPage));
            Routing.RegisterRoute("promotion_detail", typeof(PromotionDetailPage));
            Routing.RegisterRoute("sale_registration_info", typeof(SaleRegistrationInfoPage));
            Routing.RegisterRoute("add_sale_product", typeof(SaleProductPage));
        }

        /// <summary>
        /// The delivery form of the configured country.
        /// </summary>
        private static Type DeliveryPage()
        {
            switch (CountryInfo.Instance.Name)
            {
                case CountryInfo.CountryApp.NIC:
                    return typeof(Views.PrizeDeliveryInfo.Nicaragua.PrizeDeliveryPage);
                case CountryInfo.CountryApp.MEX:
                    return typeof(Views.PrizeDeliveryInfo.Mexico.PrizeDeliveryPage);
                default:
                    return typeof(Views.PrizeDeliveryInfo.Other.PrizeDeliveryDataPage);
            }
        }

        /// <summary>
        /// Rebuilds the side menu from the loaded menu, above the logout item. Runs on the main
        /// thread; a menu that did not load leaves only logout.
        /// </summary>
        public void RegisterDynamicMenu()
        {
            foreach (var item in dynamicItems)
            {
                Items.Remove(item);
            }
            dynamicItems.Clear();

            var menu = DynamicMenu.Current.MenuJSON?.response;
            if (menu == null) return;

            // Logout is the last item, so the menu goes just before it.
            int index = Items.Count - 1;
            foreach (var menuItem in menu)
            {
                string section = menuItem.MenuSectionApp;
                ShellItem item = new MenuItem
                {
                    Text = menuItem.MenuSection,
                    IconImageSource = menuItem.Image,
                    Command = ViewModel.GoToCommand,
                    CommandParameter = ViewModel.RoutesCMS.ContainsKey(section) ? ViewModel.RoutesCMS[section] : section
                };
                Items.Insert(index++, item);
                dynamicItems.Add(item);
            }
        }
    }
}
