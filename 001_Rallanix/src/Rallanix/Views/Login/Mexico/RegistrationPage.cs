/*
 * Subclasses the base registration page, passing the registration type on unchanged, then swaps
 * the inherited background image.
 */
using Xamarin.Forms;
using Rallanix.ViewModels;

namespace Rallanix.Views.Login.Mexico
{
    public class RegistrationPage : Views.Login.RegistrationPage
    {public RegistrationPage(TypeRegister typeRegister):base (typeRegister){
            baseLayout.ImageBackground = ImageSource.FromFile("bg_login_mexico.png");
        }
    }
}
