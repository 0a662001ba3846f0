/*
 * Declares a prize delivery page whose constructor runs no setup and sets no binding context.
 */
using Xamarin.Forms;

namespace Rallanix.Views.PrizeDeliveryInfo.Mexico
{
    public partial class PrizeDeliveryPage : ContentPage
    {
        public PrizeDeliveryPage()
        {

        }
    }
}
