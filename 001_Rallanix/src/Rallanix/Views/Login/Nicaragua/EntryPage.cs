/*
 * Subclasses the base login entry page, swapping the background and restyling the next button
 * black with white text.
 */
using Xamarin.Forms;

namespace Rallanix.Views.Login.Nicaragua
{
    public class EntryPage : Views.Login.EntryPage
    {
        public EntryPage()
        {

            baseLayout.ImageBackground = ImageSource.FromFile("bg_login_nicaragua.png");
            buttonNext.BackgroundColor = Color.Black;
            buttonNext.BorderColor = Color.Black;
            buttonNext.TextColor = Color.White;
            // The register button is both hidden and disabled, so it cannot be shown or tapped
            // from here.
            buttonRegister.IsVisible = false;
            buttonRegister.IsEnabled = false;
        }
    }
}
