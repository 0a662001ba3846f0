/*
 * Brazil registration page. It forwards the registration type to the base constructor and changes
 * only the background image.
 */
using Rallanix.ViewModels;
using Xamarin.Forms;

namespace Rallanix.Views.Login.Brasil
{
    public class RegistrationPage : Rallanix.Views.Login.RegistrationPage
    {
        public RegistrationPage(TypeRegister typeRegister) : base(typeRegister)
        {
            baseLayout.ImageBackground = ImageSource.FromFile("bg_login_brasil.png");
        }
    }
}
