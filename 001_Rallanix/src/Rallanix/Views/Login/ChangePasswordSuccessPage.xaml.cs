/*
 * Builds the page's UI, then creates its view model and makes it the page's binding context.
 */
using Rallanix.ViewModels.Login.RecoverPassword;
using Xamarin.Forms;

namespace Rallanix.Views.Login
{
    public partial class ChangePasswordSuccessPage : ContentPage
    {
        public SuccessViewModel ViewModel;

        public ChangePasswordSuccessPage()
        {
            InitializeComponent();
            ViewModel = new SuccessViewModel();
            // Hands this page's navigation to the view model before binding.
            ViewModel.Navigation = this.Navigation;
            this.BindingContext = ViewModel;
        }
    }
}
