/*
 * Code-behind for a Xamarin.Forms content page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rallanix.Resx;

namespace Rallanix.Views.DirectPrizes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirectPrizesListPage : ContentPage
    {
        public DirectPrizesListPage()
        {
            // Builds the XAML-declared controls, so named elements are only usable after this
            // call.
            InitializeComponent();
        }
    }
}
