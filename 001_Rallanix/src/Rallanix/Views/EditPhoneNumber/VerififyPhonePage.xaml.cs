/*
 * Code-behind for a Xamarin.Forms page whose layout is declared in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.EditPhoneNumber
{
    public partial class VerififyPhonePage : ContentPage
    {
        public VerififyPhonePage()
        {
            InitializeComponent();
        }
    }
}
