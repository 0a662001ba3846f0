/*
 * Receives a username query value, unescapes it into the registration-info view model, gives the
 * model the layout's toast modal, and on appearing awaits the model's initialization before hiding
 * its loading state.
 */
namespace Rallanix.Views {
    
    
    [global::Xamarin.Forms.QueryPropertyAttribute("Username", "username")]
    public partial class SaleRegistrationInfoPage : global::Xamarin.Forms.ContentPage {
        
        public string Username {
            set {
                // A null value becomes an empty string, and an escaped value such as "a%20b"
                // becomes "a b".
                ViewModel.UsernameRequest = System.Uri.UnescapeDataString(value ?? string.Empty);
            }
        }

        public Rallanix.ViewModels.SaleRegistration.RegistrationInfoViewModel ViewModel { get; set; } = new Rallanix.ViewModels.SaleRegistration.RegistrationInfoViewModel();

        public SaleRegistrationInfoPage() {
            InitializeComponent();
            // This must follow InitializeComponent, which creates baseLayout.
            ViewModel.ToastModal = baseLayout.toastModal;
            this.BindingContext = ViewModel;
        }

        protected override async void OnAppearing() {
            await ViewModel.Init();
            // This runs only after Init finishes.
            ViewModel.HideLoading();
        }
    }
}
