/*
 * Brazil variant of the login entry page. After base construction it swaps the background and
 * paints the next and register buttons with the Primary and Secondary resources.
 */
using Xamarin.Forms;

namespace Rallanix.Views.Login.Brasil
{
    public class EntryPage : Rallanix.Views.Login.EntryPage
    {
        public EntryPage()
        {
            baseLayout.ImageBackground = ImageSource.FromFile("bg_login_brasil.png");

            Application.Current.Resources.TryGetValue("Primary", out var primary);
            buttonNext.BackgroundColor = (Color)primary;
            buttonNext.BorderColor = (Color)primary;

            // If this key is absent, the Color cast throws.
            Application.Current.Resources.TryGetValue("Secondary", out var Secondary);
            buttonRegister.BackgroundColor = (Color)Secondary;
            buttonRegister.BorderColor = (Color)Secondary;

        }
    }
}
