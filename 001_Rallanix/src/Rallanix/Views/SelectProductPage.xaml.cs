/*
 * Shows a product list from the view model, reloads it each time the page appears, and narrows it
 * as the user types; the title control closes the modal page.
 */
using Rallanix.Model.SaleRegistration;
using Rallanix.ViewModels.SaleRegistration;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectProductPage : ContentPage
    {
        public SelectProductViewModel ViewModel { set; get; }
        public SelectProductPage()
        {
            InitializeComponent();

            ViewModel = new SelectProductViewModel();
            BindingContext = ViewModel;
        }

        protected override async void OnAppearing()
        {
            // This runs on every appearance, not only the first, so the products are searched
            // again whenever the page returns to view.
            await ViewModel.SearchProducts();
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var newValue = searchBar.Text;
            if (newValue == null)
                return;

            // This filters ProductsFilter rather than Products, so each keystroke starts from the
            // full set. The search text is upper-cased before the case-sensitive Contains.
            var filtered = ViewModel.ProductsFilter.Where(it => it.DESC.Contains(newValue.ToUpper())).ToList();

            ViewModel.Products.Clear();
            ViewModel.Products.AddRange(filtered);
        }

        private void TitleLabel_Clicked(object sender, EventArgs e)
        {
            Shell.Current.Navigation.PopModalAsync();
        }
    }
}
