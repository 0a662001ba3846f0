/*
 * Creates the Xamarin.Forms page by loading its XAML-compiled layout in the constructor.
 */
using MonkeyCache.FileStore;
using Rallanix.Models;
using Rallanix.Models.CachedDataType;
using Rallanix.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketRegistrationSeller : ContentPage
    {     
        public TicketRegistrationSeller()
        {
            // Builds the XAML-defined controls, so fields for named elements stay null until this
            // runs.
            InitializeComponent();

        }
       
    }
}
