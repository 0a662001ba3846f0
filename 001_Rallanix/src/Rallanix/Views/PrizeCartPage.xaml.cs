/*
 * Shows the prize cart by binding the page to a new KartViewModel that holds the shared current
 * cart and the layout's toast modal.
 */
namespace Rallanix.Views {
    
    public partial class PrizeCartPage : global::Xamarin.Forms.ContentPage {
        
        public Rallanix.ViewModels.KartViewModel ViewModel { get; set; }
        
        public PrizeCartPage() {
            // Must run first, so that baseLayout exists before its toastModal is read.
            this.InitializeComponent();
            this.ViewModel = new global::Rallanix.ViewModels.KartViewModel();
            this.ViewModel.ToastModal = this.baseLayout.toastModal;
            this.ViewModel.Cart = global::Rallanix.Model.PrizeCatalog.Cart.Current;
            this.BindingContext = this.ViewModel;
        }
        
        protected override void OnAppearing() {
            this.ViewModel.HideLoading();
        }
    }
}
