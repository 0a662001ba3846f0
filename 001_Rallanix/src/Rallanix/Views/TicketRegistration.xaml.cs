/*
 * Page that creates its own TicketViewModel, gives it the layout's toast modal, binds to it,
 * titles itself from the loaded menu, and runs the view model's Init each time it appears.
 */
using Rallanix.Model.Session;
using Rallanix.ViewModels;
using System;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketRegistration : ContentPage
    {
        public TicketViewModel ViewModel { get; set; }
        public TicketRegistration()
        {
            InitializeComponent();

            ViewModel = new TicketViewModel();
            ViewModel.ToastModal = baseLayout.toastModal;
            BindingContext = ViewModel;

            // The title stays null when no menu is loaded or no entry has this key.
            TitleLabel.Text = DynamicMenu.Current.MenuJSON?.response.Find(it => it.MenuSectionApp == "ticket_registration")?.MenuSection;
        }

        protected override async void OnAppearing()
        {
            // Runs on every appearance, not just the first.
            await ViewModel.Init();
        }
    }
}
