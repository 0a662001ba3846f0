/*
 * Backs the add-product page of the sale form. The Product starts with a placeholder name and no
 * code until SelectProduct's modal page fills it in. Add checks that a code is set and the unit
 * cost is valid. It then stores the parsed price and quantity on the product and appends it to
 * RegistrationInfoViewModel.StaticProducts before popping back. That page's Init rebuilds its list
 * from StaticProducts.
 */
using Rallanix.Model.Entry;
using Rallanix.Model.SaleRegistration;
using Rallanix.Resx;
using Rallanix.Views;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Rallanix.ViewModels.SaleRegistration
{
    public class SaleProductViewModel : BaseViewModel
    {

        public static PRODUCT PRODUCT { get; set; }

        public Product Product { get; set; }
        public bool _productRequired { get; set; } = false;

        public bool ProductRequired
        {
            get => _productRequired;
            set
            {
                _productRequired = value;
                OnPropertyChanged(nameof(ProductRequired));
            }
        }
        public DoubleEntry Amount { get; set; }

        public int Quantity { get; set; } = 1;

        public ICommand CancelCommand { get;}
        public ICommand AddProductCommand { get; }
        public ICommand SelectProductCommand { get; }


        public SaleProductViewModel()
        {
            CancelCommand = new Command(async () => await Cancel());
            AddProductCommand = new Command(async () => await Add());
            SelectProductCommand = new Command(async () => await SelectProduct());
            Amount = new DoubleEntry { Label = AppResources.ProductUnitCost };
            // The placeholder name only labels the picker. Code stays null, and Validate reads
            // that as no product selected.
            Product = new Product { Name = Default() };

        }

        public void Init()
        {
        }


        private string Default()
        {
            return AppResources.PickerSelect;
        }

        private bool Validate()
        {
            var valid = Amount.Validate();
            // A product counts as selected only once its Code is non-null. ProductRequired then
            // shows or hides the missing-product message.
            var Selected = Product.Code != null;
            ProductRequired = !Selected;
            valid &= Selected;

            return valid;
        }

        private async Task Cancel()
        {
            await Shell.Current.Navigation.PopAsync();
        }

        private async Task Add()
        {
            if (!Validate())
                return;

            // Double.Parse reads Amount.Value using the current culture's number format.
            Product.UnitPrice = Double.Parse(Amount.Value);
            Product.Quantity = Quantity;

            // The same Product instance is appended to the shared static list, so the registration
            // page sees it when it next rebuilds its Products.
            RegistrationInfoViewModel.StaticProducts.Add(Product);

            await Shell.Current.Navigation.PopAsync();
        }

        public async Task SelectProduct()
        {
            await Shell.Current.Navigation.PushModalAsync(new SelectProductPage());
        }
    }
    }
