using Newtonsoft.Json;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.Template
{
    /// <summary>
    /// Row of a delivered prize that awaits its review (a Model.PrizeStatus.ProductStatus).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrizeReviewsView : ContentView
    {
        public PrizeReviewsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the review form as PrizeDeliveredView does: the prize goes through the
        /// "ProductStatus" preference.
        /// </summary>
        async void EditButtonClicked(object sender, EventArgs e)
        {
            Preferences.Set("ProductStatus", JsonConvert.SerializeObject(BindingContext));
            await Shell.Current.GoToAsync("review");
        }
    }
}
