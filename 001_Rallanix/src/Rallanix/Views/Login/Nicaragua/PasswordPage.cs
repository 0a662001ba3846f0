/*
 * Subclasses the base password page, swapping the background, restyling the next button black with
 * white text and making the recoverPassword text white.
 */
using Xamarin.Forms;

namespace Rallanix.Views.Login.Nicaragua
{
    public class PasswordPage : Views.Login.PasswordPage
    {
        public PasswordPage()
        {

            baseLayout.ImageBackground = ImageSource.FromFile("bg_login_nicaragua.png");
            buttonNext.BackgroundColor = Color.Black;
            buttonNext.BorderColor = Color.Black;
            buttonNext.TextColor = Color.White;
            recoverPassword.TextColor = Color.White;
        }
    }
}
