/*
 * Xamarin.Forms page whose constructor only builds the layout declared in its XAML.
 */
using Xamarin.Forms;

namespace Rallanix.Views.DirectPrizes
{
    public partial class DirectPrizesDetailPage : ContentPage
    {
        public DirectPrizesDetailPage()
        {
            InitializeComponent();
        }
    }
}
