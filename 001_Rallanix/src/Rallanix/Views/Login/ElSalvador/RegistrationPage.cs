/*
 * El Salvador registration page. It passes the registration type unchanged to the base
 * constructor, then replaces only the background image.
 */
using Rallanix.ViewModels;
using Xamarin.Forms;

namespace Rallanix.Views.Login.ElSalvador
{
    public class RegistrationPage : Rallanix.Views.Login.RegistrationPage
    {
        public RegistrationPage(TypeRegister typeRegister) : base(typeRegister)
        {
            baseLayout.ImageBackground = ImageSource.FromFile("bg_login_el_salvador.png");
        }
    }
}
