/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.EditPhoneNumber
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdatePhoneModalPage : ContentPage
    {
        public UpdatePhoneModalPage()
        {
            // Builds the XAML-defined controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
