/*
 * Costa Rica password page. It runs the base constructor, swaps the background, fills and outlines
 * the next button in the Primary resource color, and makes the recover-password text white.
 */
using Xamarin.Forms;

namespace Rallanix.Views.Login.CostaRica
{
    public class PasswordPage : Rallanix.Views.Login.PasswordPage
    {
        public PasswordPage()
        {
            baseLayout.ImageBackground = ImageSource.FromFile("bg_login_costa_rica.png");

            Application.Current.Resources.TryGetValue("Primary", out var primary);
            buttonNext.BackgroundColor = (Color)primary;
            buttonNext.BorderColor = (Color)primary;

            recoverPassword.TextColor = Color.White;
        }
    }
}
