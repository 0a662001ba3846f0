/*
 * Backs the seller account page. The movements and edit-profile commands are guarded by Block, so
 * a second tap is ignored while navigation runs. Delete account pushes a confirmation modal that
 * gets this view model as its Interface. InitSurvey is public and pushes the survey modal for
 * deleting the account.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Rallanix.DynamicResources;
using Rallanix.Service;
using Rallanix.Views.RequestDeleteAccount;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    public class MyAccountSellerViewModel : BaseViewModel, DeleteAccountProtocol
    {
        bool isRefreshing;

        public ICommand GoToMovementsCommand { get; }
        public ICommand GoToEditProfileCommand { get; }
        public ICommand DeleteAccountCommand { get; }

        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set
            {
                isRefreshing = value;
                OnPropertyChanged("IsRefreshing");
            }
        }

        public MyAccountSellerViewModel()
        {
            GoToEditProfileCommand = new Command(async () => await GoToEditProfile());
            GoToMovementsCommand = new Command(async () => await GoToMovements());
            DeleteAccountCommand = new Command(GoToDeleteAccount);
        }

        async Task GoToMovements()
        {
            if (Block) return;
            Block = true;
            await Shell.Current.GoToAsync("movements_seller");
            Block = false;
        }

        async Task GoToEditProfile()
        {
            if (Block) return;
            Block = true;
            await Shell.Current.GoToAsync("EditProfilePage");
            Block = false;
        }

        async void GoToDeleteAccount()
        {
            // The modal receives this instance through Interface, typed by the
            // DeleteAccountProtocol this class implements.
            await Shell.Current.Navigation.PushModalAsync(new DeleteAccountModalPage() { Interface = this});
        }

        public async void InitSurvey() 
        {
            await Shell.Current.Navigation.PushModalAsync(new SurveyDeleteAccountModalPage());
        }
    }
}
