/*
 * Colombia password page. It replaces the background and colors the next button with the Primary
 * resource, leaving the recover-password text as the base sets it.
 */
using Xamarin.Forms;

namespace Rallanix.Views.Login.Colombia
{
    public class PasswordPage : Rallanix.Views.Login.PasswordPage
    {
        public PasswordPage()
        {
            baseLayout.ImageBackground = ImageSource.FromFile("bg_login_colombia.png");

            Application.Current.Resources.TryGetValue("Primary", out var primary);
            buttonNext.BackgroundColor = (Color)primary;
            buttonNext.BorderColor = (Color)primary;
        }
    }
}
