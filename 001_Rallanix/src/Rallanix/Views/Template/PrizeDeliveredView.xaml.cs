/*
 * Saves the view's bound object as JSON in app preferences when the edit button is pressed, then
 * navigates to the review route.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.Template
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrizeDeliveredView : ContentView
    {
        public PrizeDeliveredView()
        {
            InitializeComponent();
        }

        async void EditButtonClicked(object sender, EventArgs e)
        {
            var prize = JsonConvert.SerializeObject(BindingContext);
            // Each press overwrites the earlier value under this key, so only the latest prize is
            // kept.
            Preferences.Set("ProductStatus", prize);
            await Shell.Current.GoToAsync("review");
        }
    }
}
