/*
 * Code-behind for a Xamarin.Forms page whose whole layout comes from its XAML markup.
 */
namespace Rallanix.Views.Login {
    /// <summary>
    /// Login
    /// </summary>
    public partial class EntryAndPasswordPage : global::Xamarin.Forms.ContentPage {

        public EntryAndPasswordPage() {
            // Builds the XAML-declared controls, so named elements exist only after this call.
            InitializeComponent();
        }
    }
}
