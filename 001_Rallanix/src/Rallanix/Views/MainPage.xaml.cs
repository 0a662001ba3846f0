/*
 * Builds the home screen's menu buttons from the dynamic menu and refreshes them when the page
 * appears, when connectivity changes during an active session, or when the user retries. Each
 * refresh sets the view model's Block flag, runs the view model's initialization or retry,
 * rebuilds the buttons, then clears Block.
 */
using System.Collections.Generic;
using Rallanix.Control;
using Rallanix.Model.Profile;
using Rallanix.Model.Session;
using Rallanix.ViewModels;
using Xamarin.Forms;
using FFImageLoading.Forms;

namespace Rallanix.Views
{
    public partial class MainPage: ContentPage
    {
        /// <summary>
        /// Static and never cleared here, so it gains one entry per menu item on every rebuild and
        /// outlives any single page.
        /// </summary>
        public static List<RoundedButton> buttons = new List<RoundedButton>();
        public MainViewModel ViewModel;

        public MainPage()
		{
			InitializeComponent();
			ViewModel = new MainViewModel
			{
				ToastModal = baseLayout.toastModal
			};
			
			BindingContext = ViewModel;
			
			MessagingCenter.Subscribe<string, string>(this, "connectivityChanged", async (sender, arg) => {
				// Connectivity changes are ignored while no session is active.
				if (!Rallanix.Session.Principal.Session) return;
				await Init();
			});
		}
		
		protected async override void OnAppearing()
		{
            await Init();
		}
		
		private async System.Threading.Tasks.Task Init()
		{
			baseLayout.CheckConnectivity();
			await System.Threading.Tasks.Task.Delay(100);
            ViewModel.Block = true;
            await System.Threading.Tasks.Task.Delay(300);
            await ViewModel.Init();
            AddMainOptions();
            ViewModel.Block = false;
		}
	
		void Button_Clicked(object sender, System.EventArgs e)
		{
            ViewModel.CloseModal();
		}

	    /// <summary>
	    /// Unlike Init, this skips the connectivity check and the delays before raising Block.
	    /// </summary>
	    private async void RetryButton_Clicked(object sender, System.EventArgs e)
	    {
            ViewModel.Block = true;
	        await ViewModel.Retry();
            AddMainOptions();
            ViewModel.Block = false;
	    }

        private void AddMainOptions()
        {
            Application.Current.Resources.TryGetValue("Secondary", out var color);
            // Clearing first keeps repeated refreshes from stacking duplicate buttons on screen.
            options.Children.Clear();
            // With no customer name or no menu response, the options area stays empty.
            if(CustomerProfile.Instance.Name != null && DynamicMenu.Current.MenuJSONMain.response != null)
            {
                foreach (var menuItem in DynamicMenu.Current.MenuJSONMain.response)
                {
                    // The route is "//home/" plus the RoutesCMS mapping when one exists, else the
                    // raw value, so an unmapped "profile" becomes "//home/profile".
                    var btnRoundedButton = new RoundedButton
                    {
                        Text = menuItem.MenuSection,
                        CommandParameter = "//home/" + (AppShellViewModel.Instance.RoutesCMS.ContainsKey(menuItem.MenuSectionApp) 
                        ? AppShellViewModel.Instance.RoutesCMS[menuItem.MenuSectionApp]
                            : menuItem.MenuSectionApp),
                        TextColor = (Color)color,
                        BorderColor = (Color)color, 
                        Command = ViewModel.GoToCommand,
                        BackgroundColor = Color.White,
                        HorizontalOptions = LayoutOptions.Center,
                        HeightRequest = 60,
                        WidthRequest = 250
                    };

                    options.Children.Add(btnRoundedButton);
                    buttons.Add(btnRoundedButton);
                }
            }
        }
    }
}
