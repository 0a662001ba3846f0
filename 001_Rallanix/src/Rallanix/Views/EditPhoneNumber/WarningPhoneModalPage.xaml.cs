/*
 * Code-behind for a XAML content page, compiled at build time, that only loads its markup.
 */
using Xamarin.Forms;

namespace Rallanix.Views.EditPhoneNumber
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class WarningPhoneModalPage : ContentPage
    {
        public WarningPhoneModalPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this call.
            InitializeComponent();
        }
    }
}
