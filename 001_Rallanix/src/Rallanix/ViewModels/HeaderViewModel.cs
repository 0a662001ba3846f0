/*
 * Exposes a command that opens the Shell flyout menu by setting FlyoutIsPresented on the current
 * Shell.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    public class HeaderViewModel
    {
		public ICommand ShowMenuCommand { get; }

		public HeaderViewModel()
		{
            ShowMenuCommand = new Command(() => ShowMenu());
		}

		private void ShowMenu() 
		{
            Shell.Current.FlyoutIsPresented = true;
        }

	}
}
