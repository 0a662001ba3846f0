/*
 * Shows the shared prize catalog in a modal page and narrows it by name as the user types. Tapping
 * a prize either adds it to the cart or opens its detail page. In both cases the modal is closed
 * before the Shell route is opened.
 */
using Rallanix.Extensions;
using Rallanix.Model.PrizeCatalog;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Rallanix.Views
{
    public partial class SearchPrizePage : ContentPage
    {
        public RangeObservableCollection<Prize> Prizes { get; set; } = new RangeObservableCollection<Prize>();
        public SearchPrizePage()
        {
            InitializeComponent();
            // Binding to the page itself lets the XAML read Prizes directly.
            BindingContext = this;
            Prizes.AddRange(PrizesHolder.Instance.PrizesComplete);
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            Shell.Current.Navigation.PopModalAsync();
        }

        private void searchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var query = searchBar.Text;
            if (query != null)
            {
                // Uppercasing both sides makes the substring match case-insensitive. An empty
                // query matches every prize, which restores the full list.
                List<Prize> prizeFound = PrizesHolder.Instance.PrizesComplete.FindAll(it => it.Name.ToUpper().Contains(query.ToUpper()));

                Prizes.Clear();
                ListExtension.AddRange(Prizes, prizeFound);

            }
        }

        async void TapGestureAddToCart_Tapped(System.Object sender, System.EventArgs e)
        {
            var prize = (Prize)(((TappedEventArgs)e).Parameter);

            // Each tap creates a new cart entry with quantity 1.
            PrizeCart cart = new PrizeCart() { Prize = prize, Quantity = 1 };
            Cart.Current.Add(cart);

            await Shell.Current.Navigation.PopModalAsync();
            await Shell.Current.GoToAsync("kart");
        }

        async void TapGestureDetail_Tapped(System.Object sender, System.EventArgs e)
        {
            var prize = (Prize)(((TappedEventArgs)e).Parameter);
            await Shell.Current.Navigation.PopModalAsync();
            // The prize's Id travels as the prizeId query parameter.
            await Shell.Current.GoToAsync($"prize_detail?prizeId={prize.Id}");
        }
    }
}
