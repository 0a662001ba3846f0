/*
 * Builds the seller account page: it binds a new view model that uses the layout's toast modal,
 * then takes the title and icon from the dynamic menu's my_account_seller entry.
 */
using Rallanix.Control;
using Rallanix.Model.Profile;
using Rallanix.Model.Session;
using Rallanix.Resx;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rallanix.ViewModels;

namespace Rallanix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyAccountSellerPage : ContentPage
    {
        public MyAccountSellerViewModel ViewModel { get; set; }

        public MyAccountSellerPage()
        {
            InitializeComponent();
            ViewModel = new MyAccountSellerViewModel();
            ViewModel.ToastModal = baseLayout.toastModal;
            BindingContext = ViewModel;
            // A null MenuJSON or no matching entry makes both lookups yield null.
            TitleLabel.Text = DynamicMenu.Current.MenuJSON?.response.Find(it => it.MenuSectionApp == "my_account_seller")?.MenuSection;
            pageIcon.Source = DynamicMenu.Current.MenuJSON?.response.Find(it => it.MenuSectionApp == "my_account_seller")?.Image;
            // Only the title falls back, to the localized MyAccount text; the icon stays null.
            if (TitleLabel.Text == null) TitleLabel.Text = AppResources.MyAccount;
        }
    }
}
