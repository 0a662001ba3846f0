/*
 * Shows one prize: the constructor shows the promotion add element and hides the normal one, and
 * FillStars reads the bound prize and adds five star images to the stars layout on the UI thread.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Rallanix.Model;
using Rallanix.ViewModels;

namespace Rallanix.Views.Template
{
    public partial class PrizeView : ContentView
    {
        public PrizeView()
        {
            InitializeComponent();
            promotionAdd.IsVisible = true;
            normalAdd.IsVisible = false;
        }

        private void FillStars()
        {
            // Children are changed inside the main-thread callback because Xamarin.Forms views
            // must be updated on the UI thread.
            Device.BeginInvokeOnMainThread(() => 
            {
                var prize = (Model.PrizeCatalog.Prize)BindingContext;

                if (prize == null)
                    return;

                for (int j = 1; j <= 5; j++)
                {
                    // Star j is active when the average reaches j; for 3.5, stars 1 to 3 are
                    // active and 4 and 5 are not.
                    starsStackLayout.Children.Add(new Image
                    {
                        Source = prize.AvgQualification >= j ? "estrella_modal_active.png" : "estrella_modal.png",
                        WidthRequest = 15,
                        HeightRequest = 15,
                    });
                }
            });
        }
    }
}
