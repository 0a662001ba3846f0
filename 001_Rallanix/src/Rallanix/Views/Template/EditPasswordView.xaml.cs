/*
 * Backs a XAML-defined Xamarin.Forms content view, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.Template
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditPasswordView : ContentView
    {
        public EditPasswordView()
        {
            // Loads the XAML layout; named child elements exist only after this call.
            InitializeComponent();
        }
    }
}
