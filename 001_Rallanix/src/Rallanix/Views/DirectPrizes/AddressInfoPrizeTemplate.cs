/*
 * Defines a Xamarin.Forms content view with XAML compiled at build time; the constructor only
 * builds the view from that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Rallanix.Views.Template.Entry;
using Rallanix.Control;
using Sharpnado.Presentation.Forms.CustomViews;
using FFImageLoading.Forms;
using xf = Xamarin.Forms;
using Rallanix.Effect;

namespace Rallanix.Views.DirectPrizes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddressInfoPrizeTemplate : xf.ContentView
    {
        public AddressInfoPrizeTemplate()
        {
            // Creates the XAML-declared elements, so any code touching named children must run
            // after this call.
            InitializeComponent();
        }
    }
}
