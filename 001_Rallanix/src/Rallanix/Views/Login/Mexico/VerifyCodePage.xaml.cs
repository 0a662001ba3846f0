/*
 * Builds a VerifyCodeViewModel from the given TypeRegister, gives it this page's navigation and
 * toast modal, then binds it as the page's data context.
 */
using Rallanix.Control;
using Rallanix.Resx;
using Rallanix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.Login.Mexico
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifyCodePage : ContentPage
    {
        public VerifyCodeViewModel ViewModel;
        public VerifyCodePage(TypeRegister typeRegister)
        {
            // This must run first: it creates baseLayout, whose toastModal is read below.
            InitializeComponent();
            ViewModel = new VerifyCodeViewModel(typeRegister);
            ViewModel.Navigation = Navigation;
            ViewModel.ToastModal = baseLayout.toastModal;
            // Bound last, so bindings see a view model that already has navigation and toast set.
            BindingContext = ViewModel;
        }
        
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
