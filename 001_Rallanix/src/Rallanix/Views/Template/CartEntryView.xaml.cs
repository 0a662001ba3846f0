/*
 * Defines a reusable content view whose constructor only loads its compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.Template
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartEntryView : ContentView
    {
        public CartEntryView()
        {
            InitializeComponent();
        }
    }
}
