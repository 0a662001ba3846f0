using Rallanix.Model.Session;
using Xamarin.Forms;

namespace Rallanix.Views
{
    public class TermsPage : InfoPage
    {
        public TermsPage()
        {
            // Find returns null when no "terms" entry exists, so title and id are set only when found.
            var menuItem = DynamicMenu.Current.MenuJSON?.response?.Find(it => it.MenuSectionApp == "terms");
            ViewModel.Icon    = "terminos_condiciones.png";
            if (menuItem != null)
            {
                ViewModel.Title   = menuItem.MenuSection;
                ViewModel.StaticId      = menuItem.MenuId;
            }
        }
    }
}
