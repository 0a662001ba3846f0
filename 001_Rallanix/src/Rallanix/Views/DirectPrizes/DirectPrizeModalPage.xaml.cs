/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Rallanix.Control;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.DirectPrizes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirectPrizeModalPage : Xamarin.Forms.ContentPage
    {
        public DirectPrizeModalPage()
        {
            // Builds the controls declared in the XAML, which must happen before any named element
            // is used.
            InitializeComponent();
        }

    }
}
