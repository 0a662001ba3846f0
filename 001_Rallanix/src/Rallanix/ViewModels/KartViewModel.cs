/*
 * Drives the cart screen: one command navigates to the catalog route and the other starts
 * checkout. Cart must be assigned before CheckOut runs.
 */
using Rallanix.Model.PrizeCatalog;
using Rallanix.Views.Template;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    public class KartViewModel : BaseViewModel
    {
		public ICommand GoToCatalogCommand { get; set; }
		public ICommand CheckOutCommand { get; set; }

		public Cart Cart { get; set; }

		public KartViewModel()
		{
			GoToCatalogCommand = new Command(async () => await GoToCatalog());
			CheckOutCommand = new Command(async () => await CheckOut());
		}

		public async Task GoToCatalog()
		{
			await Shell.Current.GoToAsync("//home/catalog");
		}



	  public	async	Task CheckOut()
        {
			// A cart that cannot check out shows a warning toast and stays on this page.
			if (!Cart.CanCheckout)
            {
				ShowToastModal(Resx.AppResources.ExchangePrize,Resx.AppResources.EmptyCard, Views.Template.ToastModal.Type.WARNING);
				return;
			}
			// Block stays set across the short delay and the move to the relative delivery_data
			// route.
			Block = true;
			await Task.Delay(150);
			await Shell.Current.GoToAsync("delivery_data");
			Block = false;
		}
	}
}
