using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.DirectPrizes
{
    [XamlFilePath("Views/DirectPrizes/PrizeDeliveredTemplate.xaml")]
    public partial class PrizeDeliveredTemplate : ContentView
    {
        /// <summary>
        /// The constructor never calls InitializeComponent, so the XAML content and its named
        /// elements are not built by this code.
        /// </summary>
        public PrizeDeliveredTemplate()
        {
        }
    }
}
