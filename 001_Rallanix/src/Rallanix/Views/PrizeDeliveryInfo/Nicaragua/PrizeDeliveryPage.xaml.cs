/*
 * Sets up a Xamarin.Forms page that toggles address input between two radio choices. It builds its
 * own view model, gives it the layout's toast modal, binds it, wires both radio buttons to one
 * handler and starts asynchronous initialisation.
 */
using System;
using Rallanix.ViewModels.PrizeDeliveryInfo.Nicaragua;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.PrizeDeliveryInfo.Nicaragua
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrizeDeliveryPage : ContentPage
    {
        private PrizeDeliveryDataViewModel ViewModel { get; set; }

        public PrizeDeliveryPage()
        {
            InitializeComponent();
            ViewModel = new PrizeDeliveryDataViewModel();
            ViewModel.ToastModal = baseLayout.toastModal;
            BindingContext = ViewModel;
            addressRadio.Clicked += RadioFormView_ChangeSelected;
            shopRadio.Clicked += RadioFormView_ChangeSelected;
            InitView();
        }

        /// <summary>
        /// A constructor cannot await, so Init(true) may still be running after the page appears.
        /// </summary>
        private async void InitView()
        {
            await ViewModel.Init(true);
        }

        protected override void OnAppearing()
        {
            ViewModel.HideLoading();
        }

        void RadioFormView_ChangeSelected(object sender, EventArgs e)
        {
            var view = (Plugin.InputKit.Shared.Controls.RadioButton) sender;
            var txt = view.StyleId;

            // ShowAddress is true only when the clicked radio's StyleId is "2"; any other id sets
            // it false.
            ViewModel.ShowAddress = txt == "2";
        }

        private void Flip(VisualElement from, VisualElement to)
        {
            from.IsVisible = false;
            to.IsVisible = true;
        }
    }
}
