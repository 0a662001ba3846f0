/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML; it adds no behavior
 * of its own.
 */
using Rallanix.Control;
using Rallanix.Resx;
using Rallanix.Views.Template.Entry;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.PrizeDeliveryInfo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrizeDeliveryDataPage : ContentPage
    {
        public PrizeDeliveryDataPage()
        {
            // Builds the controls declared in XAML; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
