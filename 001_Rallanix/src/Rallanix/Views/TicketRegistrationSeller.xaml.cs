/*
 * Builds the ticket seller page, makes a new TicketSellerViewModel its binding context with the
 * layout's toast modal, sets the title from the matching dynamic menu entry, and awaits the view
 * model's Init on every appearance.
 */
using Rallanix.Model.Session;
using Rallanix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketRegistrationSeller : ContentPage
    {
        public TicketSellerViewModel ViewModel { get; set; }

        // The named elements of the page that InitializeComponent (TicketRegistrationSeller.Layout)
        // builds in code.
        private BaseLayout baseLayout;
        private Image PageIcon;
        private Label TitleLabel;

        public TicketRegistrationSeller()
        {
            InitializeComponent();

            ViewModel = new TicketSellerViewModel();
            // Must come after InitializeComponent, which assigns baseLayout.
            ViewModel.ToastModal = baseLayout.toastModal;

            BindingContext = ViewModel;

            // If MenuJSON is null or no entry matches, the title text becomes null.
            TitleLabel.Text = DynamicMenu.Current.MenuJSON?.response
                .Find(it => it.MenuSectionApp == "ticket_registration_seller")?
                .MenuSection;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Runs on each appearance, not only the first.
            await ViewModel.Init();
        }
    }
}
