/*
 * Ecuador registration page. It hands the registration type to the base page and overrides only
 * the background image.
 */
using Rallanix.ViewModels;
using Xamarin.Forms;

namespace Rallanix.Views.Login.Ecuador
{
    public class RegistrationPage : Rallanix.Views.Login.RegistrationPage
    {
        public RegistrationPage(TypeRegister typeRegister) : base(typeRegister)
        {
            baseLayout.ImageBackground = ImageSource.FromFile("bg_login_ecuador.png");
        }
    }
}
