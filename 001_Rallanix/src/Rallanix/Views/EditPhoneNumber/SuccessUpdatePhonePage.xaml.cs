/*
 * Code-behind for a page whose constructor only loads its compiled XAML layout through
 * InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.EditPhoneNumber
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuccessUpdatePhonePage : ContentPage
    {
        public SuccessUpdatePhonePage()
        {
            InitializeComponent();
        }
    }
}
