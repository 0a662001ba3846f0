/*
 * El Salvador password page. It runs the base constructor, replaces the background, fills and
 * outlines the next button in the Primary resource color, and whitens the recover-password text.
 */
using Xamarin.Forms;

namespace Rallanix.Views.Login.ElSalvador
{
    public class PasswordPage : Rallanix.Views.Login.PasswordPage
    {
        public PasswordPage()
        {
            baseLayout.ImageBackground = ImageSource.FromFile("bg_login_el_salvador.png");

            Application.Current.Resources.TryGetValue("Primary", out var primary);
            buttonNext.BackgroundColor = (Color)primary;
            buttonNext.BorderColor = (Color)primary;

            recoverPassword.TextColor = Color.White;
        }
    }
}
