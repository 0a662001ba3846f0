/*
 * Argentina variant of the login entry page. After the base constructor builds the controls, it
 * swaps the background and tints both buttons with theme colors.
 */
using Xamarin.Forms;

namespace Rallanix.Views.Login.Argentina
{
    public class EntryPage : Rallanix.Views.Login.EntryPage
    {
        public EntryPage()
        {
            baseLayout.ImageBackground = ImageSource.FromFile("login_argentina.png");

            // This needs a Color stored under this key in the application resources, or the
            // unboxing cast throws.
            Application.Current.Resources.TryGetValue("Primary", out var primary);
            buttonNext.BackgroundColor = (Color)primary;
            buttonNext.BorderColor = (Color)primary;

            Application.Current.Resources.TryGetValue("Secondary", out var secondary);
            buttonRegister.BackgroundColor = (Color)secondary;
            buttonRegister.BorderColor = (Color)secondary;

        }
    }
}
