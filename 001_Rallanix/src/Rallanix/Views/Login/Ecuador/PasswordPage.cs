/*
 * Ecuador password page. It applies its own background, gives the next button a Primary fill and
 * border, and renders the recover-password text in white.
 */
using Xamarin.Forms;

namespace Rallanix.Views.Login.Ecuador
{
    public class PasswordPage : Rallanix.Views.Login.PasswordPage
    {
        public PasswordPage()
        {
            baseLayout.ImageBackground = ImageSource.FromFile("bg_login_ecuador.png");

            Application.Current.Resources.TryGetValue("Primary", out var primary);
            buttonNext.BackgroundColor = (Color)primary;
            buttonNext.BorderColor = (Color)primary;

            recoverPassword.TextColor = Color.White;
        }
    }
}
