using Rallanix.Model.Session;

namespace Rallanix.Views
{
    /// <summary>
    /// Privacy notice page; title and content id come from the server menu's "privacy" entry.
    /// </summary>
    public class PrivacyPage : InfoPage
    {
        public PrivacyPage()
        {
			// Find returns null when no "privacy" entry exists, so title and id are set only when found.
			var menu = DynamicMenu.Current?.MenuJSON?.response?.Find(it => it.MenuSectionApp == "privacy");
			ViewModel.Icon = "aviso_privacidad.png";
			if (menu != null)
			{
            ViewModel.Title = menu.MenuSection;
            ViewModel.StaticId = menu.MenuId;
			}
		}
    }
}
