/*
 * Subclasses the base password page and changes only the inherited layout's background image.
 */
using Xamarin.Forms;
namespace Rallanix.Views.Login.Mexico
{
    public class PasswordPage : Views.Login.PasswordPage
    {
        public PasswordPage()
        {

            baseLayout.ImageBackground = ImageSource.FromFile("bg_login_mexico.png");

        }
    }
}
