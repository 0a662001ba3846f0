/*
 * Costa Rica registration page. It forwards the registration type to the base constructor, then
 * sets the background and draws the cancel button's text and border in white.
 */
using Rallanix.ViewModels;
using Xamarin.Forms;

namespace Rallanix.Views.Login.CostaRica
{
    public class RegistrationPage : Rallanix.Views.Login.RegistrationPage
    {
        public RegistrationPage(TypeRegister typeRegister) : base(typeRegister)
        {
            baseLayout.ImageBackground = ImageSource.FromFile("bg_login_costa_rica.png");
            cancelButton.TextColor = Color.White;
            cancelButton.BorderColor = Color.White;
        }
    }
}
