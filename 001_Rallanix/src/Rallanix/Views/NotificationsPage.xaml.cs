using Rallanix.Resx;
using Rallanix.ViewModels;
using System;
using Xamarin.Forms;

namespace Rallanix.Views
{
    public partial class NotificationsPage : ContentPage
    {
        NotificationViewModel ViewModel;
        public NotificationsPage()
        {
            InitializeComponent();
            ViewModel = new ViewModels.NotificationViewModel();
            ViewModel.Navigation = this.Navigation;
            this.BindingContext = ViewModel;
            // The XAML sets a resource title first; this overrides it from the menu entry
            // "notifications". When MenuJSON is null or no entry matches, the resource title is
            // kept.
            TitleLabel.Text = Model.Session.DynamicMenu.Current.MenuJSON?.response.Find(it => it.MenuSectionApp == "notifications")?.MenuSection ?? TitleLabel.Text;
        }

        protected async override void OnAppearing()
        {
            // HideLoading runs only after Init's await completes, so the loading indicator covers
            // the whole load.
            await ViewModel.Init();
            ViewModel.HideLoading();
        }
    }
}
