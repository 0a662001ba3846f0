/*
 * Shows a sale-product form bound to its own view model, and fills it from a product handed over
 * through a static slot.
 */
using Rallanix.Control;
using Rallanix.ViewModels.SaleRegistration;
using Rallanix.Views.Template.Entry;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SaleProductPage : ContentPage
    {
        public SaleProductViewModel ViewModel { get; set; }

        public SaleProductPage()
        {
            InitializeComponent();
            ViewModel = new SaleProductViewModel();
            BindingContext = ViewModel;
        }

        protected override void OnAppearing()
        {
            // The static PRODUCT is copied into the form once, then cleared so later appearances
            // don't reapply it.
            if (SaleProductViewModel.PRODUCT != null)
            {
                ViewModel.Product.Name = SaleProductViewModel.PRODUCT.DESC;
                ViewModel.Product.Code = SaleProductViewModel.PRODUCT.CODE;
                SaleProductViewModel.PRODUCT = null;
            }
            // Runs on every appearance, whether or not a product was handed over.
            ViewModel.HideLoading();
        }


    }
}
