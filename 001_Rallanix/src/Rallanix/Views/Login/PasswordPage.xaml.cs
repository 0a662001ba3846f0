/*
 * Code-behind for the password page: the constructor builds a PasswordModelView, gives it the
 * page's Navigation and the layout's toast modal, then binds it; HideLoading is called on every
 * appearance.
 */
using Rallanix.ViewModels.Login;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasswordPage : ContentPage
    {
        public PasswordModelView ModelView { get; set; }

        public PasswordPage()
        {
            InitializeComponent();
            ModelView = new PasswordModelView();
            ModelView.Navigation = Navigation;
            // baseLayout is only assigned by InitializeComponent, so this must run after it.
            ModelView.ToastModal = baseLayout.toastModal;
            BindingContext = ModelView;
        }

        protected override void OnAppearing()
        {
            // OnAppearing also fires when returning from pages pushed on top of this one.
            ModelView.HideLoading();
        }
    }
}
