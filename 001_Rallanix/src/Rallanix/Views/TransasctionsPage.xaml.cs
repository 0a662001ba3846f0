/*
 * Builds a TransactionViewModel, hands it the layout's toast modal and binds it; on each
 * appearance it sets Block, waits 150 ms, awaits SearchMovements, resets SelectedViewModelIndex to
 * 0, then clears Block.
 */
using System;
using System.Threading.Tasks;
using Rallanix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TransasctionsPage : ContentPage
	{

		public TransactionViewModel ViewModel { get; set; }

		public TransasctionsPage()
		{
			InitializeComponent();
			ViewModel = new TransactionViewModel();
            // baseLayout is only assigned by InitializeComponent, so this must come after it.
            ViewModel.ToastModal = baseLayout.toastModal;
            BindingContext = ViewModel;
		}

        protected override async void OnAppearing()
        {
            ViewModel.Block = true;
            await Task.Delay(150);
            await ViewModel.SearchMovements();
            // Resetting after the search puts the selection on the first index once the movements
            // have loaded.
            ViewModel.SelectedViewModelIndex = 0;
            ViewModel.Block = false;

        }
    }
}
