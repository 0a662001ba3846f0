/*
 * Common base for view models. It provides a Block busy flag with change notification, and
 * commands for the menu, cart, notifications and price search. It also wraps the Acr.UserDialogs
 * loading overlay. Each navigation helper sets Block, waits 300 ms, navigates through
 * Shell.Current and then clears Block. Toasts go to an optional ToastModal assigned from outside.
 */
using Acr.UserDialogs;
using System.Threading.Tasks;
using System.Windows.Input;
using Rallanix.Resx;
using Rallanix.Views.Template;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    public class BaseViewModel : BaseNotificationChangedModel
    {
        public INavigation Navigation;
        public ICommand ShowMenuCommand { get; }
        public ICommand GoToCartCommand { get; }
        public ICommand GoToNotificationCommand { get; }
        public ICommand SearchPriceCommand { get; }

        private bool _block;
        public bool Block
        {
            get => _block; set
            {
                _block = value;
                // The notification uses the literal name "Block", so this string must change if
                // the property is renamed, or bindings stop updating.
                OnPropertyChanged("Block");
            }
        }

        public BaseViewModel()
        {
            ShowMenuCommand = new Command(() => ShowMenu());
            GoToCartCommand = new Command(async () => await GoToCart());
            GoToNotificationCommand = new Command(async () => await GoToNotification());

            SearchPriceCommand = new Command(async () => await SearchPrice());
        }

        public ToastModal ToastModal { get; set; }
        public void ShowToastModal(string title, string message, ToastModal.Type type)
        {
            // With no ToastModal assigned nothing happens. Otherwise the toast runs on a
            // thread-pool task that is not awaited, so this method returns at once.
            if (ToastModal != null)
                Task.Run(() => ToastModal.SubscribeShowAction(title, message, type));
        }

        private void ShowMenu()
        {
            Shell.Current.FlyoutIsPresented = true;
        }

        public async Task GoToCart()
        {
            Block = true;
            await Task.Delay(300);
            // "kart" is a relative route, so it is pushed onto the current stack. The
            // notifications route is absolute and resets to the home tab.
            await Shell.Current.GoToAsync("kart");
            Block = false;
        }
        public async Task GoToNotification()
        {
            Block = true;
            await Task.Delay(300);
            await Shell.Current.GoToAsync("//home/notifications");
            Block = false;
        }
        public async Task SearchPrice()
        {
            Block = true;
            await Task.Delay(300);
            // Price search opens as a modal page over the shell instead of through a Shell route.
            await Shell.Current.Navigation.PushModalAsync(new Views.SearchPrizePage());
            Block = false;
        }

        public void ShowLoading()
        {
            UserDialogs.Instance.ShowLoading(AppResources.Loading, MaskType.Black);
        }
        public void HideLoading()
        {
            UserDialogs.Instance.HideLoading();
        }
    }
}
