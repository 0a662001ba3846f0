/*
 * Holds the page's password-recovery view model in a public field, which the page constructor
 * fills and binds.
 */
using Rallanix.ViewModels.Login.RecoverPassword;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeRecoverPasswordPage : ContentPage
    {
        public NewPasswordViewModel ViewModel;
    }
}
