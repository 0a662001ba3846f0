/*
 * Builds the page, colors its layout from an app resource, then binds a new view model given
 * navigation and toast.
 */
using Rallanix.ViewModels.Login.RecoverPassword;
using Xamarin.Forms;

namespace Rallanix.Views.Login
{
    public partial class ChangeRecoverPasswordPage : ContentPage
    {
        public ChangeRecoverPasswordPage()
        {
            InitializeComponent();
            // "Secondary" must exist and hold a Color, or the cast below throws.
            Application.Current.Resources.TryGetValue("Secondary", out object value);
            baseLayout.BackgroundColor = (Color)value;
            ViewModel = new NewPasswordViewModel();
            ViewModel.Navigation = Navigation;
            ViewModel.ToastModal = baseLayout.toastModal;
            BindingContext = ViewModel;
        }
    }
}
