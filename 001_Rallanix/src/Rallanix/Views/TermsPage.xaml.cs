using Rallanix.Model.Session;
using Xamarin.Forms;

namespace Rallanix.Views
{
    public class TermsPage : InfoPage
    {
        public TermsPage()
        {
            // The downloaded menu must already be loaded and contain a "terms" entry before this
            // page is built.
            var menuItem = DynamicMenu.Current.MenuJSON.response.Find(it => it.MenuSectionApp == "terms");
            ViewModel.Icon    = "terminos_condiciones.png";
            ViewModel.Title   = menuItem.MenuSection;
            ViewModel.StaticId      = menuItem.MenuId;
        }
    }
}
