/*
 * Code-behind for a Xamarin.Forms view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.DirectPrizes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CertificateEmailTemplate : ContentView
    {
        public CertificateEmailTemplate()
        {
            // Builds the XAML-declared content; without it the view stays empty.
            InitializeComponent();
        }
    }
}
