/*
 * Shows the seller transactions screen: the view model gets the layout's toast modal and becomes
 * the binding context, and each appearance blocks it, waits 150 ms, loads movements, selects index
 * 0, then unblocks it.
 */
using System.Threading.Tasks;
using Rallanix.Views.Template;
using Rallanix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransasctionsSellerPage : ContentPage
    {
        public TransactionSellerViewModel ViewModel { get; set; }
        public TransasctionsSellerPage()
        {
            InitializeComponent();
            ViewModel = new TransactionSellerViewModel();
            ViewModel.ToastModal = baseLayout.toastModal;
            BindingContext = ViewModel;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            ViewModel.Block = true;
            await Task.Delay(150);
            await ViewModel.SearchMovements();
            // Runs after every load, so each return to the page resets the selection to the first
            // entry.
            ViewModel.SelectedViewModelIndex = 0;
            ViewModel.Block = false;
        }
    }
}
