/*
 * Backs a prize details page. The PrizeRequest query value picks a Prize from PrizesHolder's
 * loaded prizes. The add-to-cart command wraps that prize and the chosen Quantity into the shared
 * Cart, then goes to the cart route. Prize and MaxValue raise change notifications, but Quantity
 * does not.
 */
using Rallanix.Model.Main;
using Rallanix.Model.PrizeCatalog;
using Rallanix.Resx;
using Rallanix.Views.Template;
using System.Dynamic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    public class CatalogDetailsViewModel : BaseViewModel
    {
        private Prize _prize;
        private long _maxValue;

        public Prize Prize
        {
            get => _prize;
            set
            {
                _prize = value;
                OnPropertyChanged(nameof(Prize));
            }
        }

        public long MaxValue
        {
            get => _maxValue;
            set
            {
                _maxValue = value;
                OnPropertyChanged(nameof(MaxValue));
            }
        }
        
        public ICommand ReturnCommand { get; }
        public ICommand AddToCartCommand { get; }
        public short Quantity { get; set; } = 1;

        public CatalogDetailsViewModel()
        {
            ReturnCommand = new Command(async () => await Return());
            AddToCartCommand = new Command(async () => await AddToCart());
        }

        /// <summary>
        /// Write-only. The text is parsed with long.Parse, so non-numeric input throws. For
        /// example, "42" selects the prize whose Id is 42.
        /// </summary>
        public string PrizeRequest
        {
            set
            {
                Prize = PrizesHolder.Instance.PrizesComplete.
                        Find(it => it.Id == long.Parse(value));
            }
        }

        private async Task AddToCart()
        {
            var prizeCart = new PrizeCart
            {
                Prize = Prize,
                Quantity = Quantity
            };
            Cart.Current.Add(prizeCart);
            // Assigning Prize to itself raises PropertyChanged again, so bindings on Prize
            // refresh.
            Prize = Prize;

            await Shell.Current.GoToAsync("kart");
        }
        private async Task Return()
        {
            await Shell.Current.GoToAsync("//home/catalog");
        }
    }
}
