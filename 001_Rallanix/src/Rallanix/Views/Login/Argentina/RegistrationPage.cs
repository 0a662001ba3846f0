/*
 * Argentina registration page. It passes the registration type unchanged to the base page, then
 * replaces only the background image.
 */
using Rallanix.ViewModels;
using Xamarin.Forms;

namespace Rallanix.Views.Login.Argentina
{
    public class RegistrationPage : Rallanix.Views.Login.RegistrationPage
    {
        public RegistrationPage(TypeRegister typeRegister) : base(typeRegister)
        {
            baseLayout.ImageBackground = ImageSource.FromFile("login_argentina.png");
        }
    }
}
