/*
 * El Salvador entry page. It swaps the background and colors only the next button with Primary, so
 * the register button keeps its base styling.
 */
using Xamarin.Forms;

namespace Rallanix.Views.Login.ElSalvador
{
    public class EntryPage : Rallanix.Views.Login.EntryPage
    {
        public EntryPage()
        {
            baseLayout.ImageBackground = ImageSource.FromFile("bg_login_el_salvador.png");

            Application.Current.Resources.TryGetValue("Primary", out var primary);
            buttonNext.BackgroundColor = (Color)primary;
            buttonNext.BorderColor = (Color)primary;
        }
    }
}
