/*
 * Backs a modal product picker. SearchProducts downloads the product list from the configured
 * product URL and adds it to both Products and ProductsFilter. Choosing a product stores it in
 * SaleProductViewModel's static PRODUCT before closing the modal; cancel closes it without a
 * choice.
 */
using Rallanix.Configuration;
using Rallanix.Extensions;
using Rallanix.Model.SaleRegistration;
using Rallanix.Rest;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Rallanix.ViewModels.SaleRegistration
{
    /// <summary>
    /// Unlike the other view models it does not derive from BaseViewModel, so it has no Block
    /// guard.
    /// </summary>
    public class SelectProductViewModel
    {
        public ProductJSON ProductJSON { get; set; }
        public RangeObservableCollection<PRODUCT> Products { get; set; } = new RangeObservableCollection<PRODUCT>();
        public RangeObservableCollection<PRODUCT> ProductsFilter { get; set; } = new RangeObservableCollection<PRODUCT>();

        public SelectProductViewModel()
        {
            SelectCommand = new Command<PRODUCT>(async (p) => await Select(p));
            CancelCommand = new Command(async () => await Cancel());
        }

        public async Task SearchProducts()
        {
            var service = new HttpHelper<ProductJSON>();
            var productJSON = await service.GetRestServiceDataAsync(Configuration.Configuration.Instance.ProductURL);
            // Both collections are appended to, not replaced, so calling SearchProducts twice
            // doubles them.
            ProductsFilter.AddRange(productJSON.PRODUCTS);
            Products.AddRange(productJSON.PRODUCTS);
        }
        
        public ICommand SelectCommand { get; }
        public ICommand CancelCommand { get; }
        private async Task Select(PRODUCT product)
        {
            SaleProductViewModel.PRODUCT = product;
            await Shell.Current.Navigation.PopModalAsync();
        }
        private async Task Cancel()
        {
            await Shell.Current.Navigation.PopModalAsync();
        }
    }
}
