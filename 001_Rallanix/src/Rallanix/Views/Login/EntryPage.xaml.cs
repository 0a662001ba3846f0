/*
 * Login entry page that creates its view model, gives it the page's navigation and toast modal,
 * and binds it as context.
 */
using Xamarin.Forms;
using Rallanix.ViewModels;

namespace Rallanix.Views.Login
{
    public partial class EntryPage : ContentPage
    {
        public LoginEntryViewModel ViewModel = new LoginEntryViewModel();

        public EntryPage()
        {
            // Must run first, because it creates baseLayout, which is read below.
            InitializeComponent();

            ViewModel.Navigation      = Navigation;
            ViewModel.ToastModal      = baseLayout.toastModal;
            BindingContext            = ViewModel;
        }
    }
}
