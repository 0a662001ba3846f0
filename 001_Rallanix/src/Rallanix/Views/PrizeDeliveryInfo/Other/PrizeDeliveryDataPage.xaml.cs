/*
 * Declares a Xamarin.Forms content page whose constructor performs no setup.
 */
using Xamarin.Forms;

namespace Rallanix.Views.PrizeDeliveryInfo.Other
{
    public partial class PrizeDeliveryDataPage : ContentPage
    {
        public PrizeDeliveryDataPage()
        {
        }
    }
}
