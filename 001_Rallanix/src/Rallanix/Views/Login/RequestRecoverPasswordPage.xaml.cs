/*
 * Shows the password recovery request page: the constructor builds its view model, gives it the
 * page's navigation and the layout's toast modal, then binds it; each time the page appears, the
 * view model's loading state is hidden.
 */
using Rallanix.ViewModels.Login.RecoverPassword;
using Rallanix.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestRecoverPasswordPage : ContentPage
    {

        public RequestRecoverViewModel ViewModel;

        public RequestRecoverPasswordPage()
        {
            InitializeComponent();
            ViewModel = new RequestRecoverViewModel();
            // Navigation and the toast modal are set before binding, so the view model already has
            // them when the page first uses it.
            ViewModel.Navigation = Navigation;
            ViewModel.ToastModal = baseLayout.toastModal;
            BindingContext = ViewModel;

            if (CountryInfo.Instance.Name == CountryInfo.CountryApp.COL)
            {
            }
        }

        protected override void OnAppearing()
        {
            ViewModel.HideLoading();
        }
    }
}
