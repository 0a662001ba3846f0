/*
 * Holds the single shared prize cart: a list of PrizeCart lines, at most one per prize id, plus
 * the item count and point total that views bind to. Add either merges into an existing line or
 * appends a new one, and Remove drops a line. Both end in UpdateItemsCounting, which PrizeCart's
 * Quantity setter also calls, so the totals stay current when a line is edited directly. Prize
 * reads TotalPointsInKart through Cart.Current to work out what the customer can still afford.
 */
using Rallanix.ViewModels;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Rallanix.Model.PrizeCatalog
{
    public class Cart : BaseNotificationChangedModel
    {

        public ObservableCollection<PrizeCart> Items { get; set; } = new ObservableCollection<PrizeCart>();
        public ICommand AddToCartCommand { get; }

        public ICommand RemoveInCartCommand { get; }

        public ICommand IncreateQuantityCommand { get; }

        public bool CanCheckout { get; set; } = false;

        private int _itemsInKart = 0;
        private int _totalPointsInKart = 0;

        private Cart()
        {
            // The commands route to Add and Remove: AddToCartCommand takes a PrizeCart as its
            // parameter, and RemoveInCartCommand takes a Prize.
            AddToCartCommand = new Command<PrizeCart>(
              (p) => Add(p));

            RemoveInCartCommand = new Command<Prize>(
                (p) => Remove(p));

        }

        #region properties
        public int ItemsInKart { get { return _itemsInKart; } set { _itemsInKart = value; OnPropertyChanged("ItemsInKart"); } }

        public int TotalPointsInKart { get { return _totalPointsInKart; } set { _totalPointsInKart = value; OnPropertyChanged("TotalPointsInKart"); } }
        #endregion

        public void Add(PrizeCart prizeCart)
        {
            // SingleOrDefault would throw if two lines held the same prize; Add never creates a
            // second one, so this returns the existing line or null.
            var item = Items.SingleOrDefault(it => it.Prize.Id == prizeCart.Prize.Id);
            if (item != null)
            {
                int index = Items.IndexOf(item);

                // The incoming PrizeCart is dropped and its quantity is merged in: for example, a
                // line holding 2 merged with an incoming 3 ends at 5. This setter already
                // refreshes the totals once.
                item.Quantity += prizeCart.Quantity;
                // Writing the same item back raises a Replace notification, so bound views re-read
                // the line, since Quantity raises no change event of its own.
                Items[index] = item;
            }
            else
            {
                Items.Add(prizeCart);
            }
            UpdateItemsCounting();
        }

        public void CleanCart()
        {
            Items.Clear();
            UpdateItemsCounting();
        }

        public void Remove(Prize prize)
        {
            // First throws InvalidOperationException when no line matches the prize.
            var item = Items.Where(it => it.Prize.Id == prize.Id).First();
            Items.Remove(item);
            // Reassigning every remaining line raises Replace for each one, so views recompute the
            // values that depend on the new totals.
            for (int i = 0; i < Items.Count; i++)
                Items[i] = Items[i];
            UpdateItemsCounting();
        }

        public void UpdateItemsCounting()
        {
            // Example: lines of 2 × 100 points and 1 × 50 points give 3 items and 250 points. An
            // empty cart gives 0, 0 and no checkout.
            ItemsInKart = Items.Sum(it => it.Quantity);
            TotalPointsInKart = Items.Sum(it => it.Prize.Points * it.Quantity);
            CanCheckout = ItemsInKart > 0;
        }

        /// <summary>
        /// The only instance, since the constructor is private; Prize and PrizeCart reach it
        /// through this property.
        /// </summary>
        public static Cart Current { get; } = new Cart();
    }
}
