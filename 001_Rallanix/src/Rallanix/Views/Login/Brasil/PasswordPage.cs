/*
 * Brazil variant of the password page. It sets a new background, fills and outlines the next
 * button in Primary, and sets the recover-password text to white.
 */
using Xamarin.Forms;

namespace Rallanix.Views.Login.Brasil
{
    public class PasswordPage : Rallanix.Views.Login.PasswordPage
    {
        public PasswordPage()
        {
            baseLayout.ImageBackground = ImageSource.FromFile("bg_login_brasil.png");

            Application.Current.Resources.TryGetValue("Primary", out var primary);
            buttonNext.BackgroundColor = (Color)primary;
            buttonNext.BorderColor = (Color)primary;

            recoverPassword.TextColor = Color.White;
        }
    }
}
