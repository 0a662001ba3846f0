/*
 * Subclasses the base registration page, passing the registration type straight to the base
 * constructor.
 */
using Xamarin.Forms;
using Rallanix.ViewModels;

namespace Rallanix.Views.Login.Nicaragua
{
    public class RegistrationPage : Views.Login.RegistrationPage
    {
        public RegistrationPage(TypeRegister typeRegister):base (typeRegister)
        {
            // Each of these assignments runs after base construction, replacing the background and
            // whitening the cancel button's text and border.
            baseLayout.ImageBackground = ImageSource.FromFile("bg_login_nicaragua.png");
            cancelButton.TextColor = Color.White;
            cancelButton.BorderColor = Color.White;
        }
    }
}
