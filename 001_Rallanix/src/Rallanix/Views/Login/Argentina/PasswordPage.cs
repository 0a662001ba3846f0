/*
 * Argentina variant of the password page. It replaces the background, fills and outlines the next
 * button in the Primary color, and turns the recover-password text white.
 */
using Xamarin.Forms;

namespace Rallanix.Views.Login.Argentina
{
    public class PasswordPage : Rallanix.Views.Login.PasswordPage
    {
        public PasswordPage()
        {
            baseLayout.ImageBackground = ImageSource.FromFile("login_argentina.png");

            Application.Current.Resources.TryGetValue("Primary", out var primary);
            buttonNext.BackgroundColor = (Color)primary;
            buttonNext.BorderColor = (Color)primary;

            recoverPassword.TextColor = Color.White;
        }
    }
}
