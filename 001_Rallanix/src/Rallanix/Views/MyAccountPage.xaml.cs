/*
 * Builds the account page by setting up its view model with the page's toast modal, then binding
 * to it. The title and icon come from the session's dynamic menu entry for this page, and the
 * title falls back to a resource string.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rallanix.ViewModels;

namespace Rallanix.Views
{ 
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyAccountPage : ContentPage
    {
        public MyAccountViewModel ViewModel { get; set; }
        
        public MyAccountPage()
        {
            InitializeComponent();

			ViewModel = new MyAccountViewModel();
            // Assigned before Init so the modal is already in place while the view model
            // initializes.
            ViewModel.ToastModal = baseLayout.toastModal;
            ViewModel.Init();
            BindingContext = ViewModel;
            TitleLabel.Text = Model.Session.DynamicMenu.Current.MenuJSON?.response.Find(it => it.MenuSectionApp == "MyAccountPage")?.MenuSection;
            // Has no fallback, so the icon stays empty when no entry matches.
            pageIcon.Source = Model.Session.DynamicMenu.Current.MenuJSON?.response.Find(it => it.MenuSectionApp == "MyAccountPage")?.Image;
            if(TitleLabel.Text == null)TitleLabel.Text = Resx.AppResources.MyAccount;
        }

        /// <summary>
        /// Nothing runs here, so the setup happens only once, in the constructor.
        /// </summary>
        protected override void OnAppearing()
        {
        }
    }
}
