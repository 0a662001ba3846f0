/*
 * Backs the account screen. It has commands that navigate through Shell routes to movements, prize
 * status and profile editing. A reload command refetches the customer into the shared
 * CustomerProfile singleton, and a delete-account command opens the deletion flow.
 * ShowPointsToExpire and the deletion check both read that singleton, so they reflect whatever the
 * last reload stored. The delete-account modal receives this instance as its
 * DeleteAccountProtocol, through which it can call InitSurvey to open the survey modal.
 */
using System;
using System.Windows.Input;
using Rallanix.Model.Profile;
using Rallanix.Views.RequestDeleteAccount;
using Xamarin.Forms;
using bravovan.CustomerArea;
using System.Threading.Tasks;
using Rallanix.DynamicResources;
using Rallanix.Views.Template;
using bravovan.CustomerArea.Request;
using Rallanix.Resx;
using bravovan.CustomerArea.Response;
using Rallanix.WSClient.Model;
using Rallanix.Extensions;

namespace Rallanix.ViewModels
{
    public class MyAccountViewModel : BaseViewModel, DeleteAccountProtocol
    {
        public ICommand GoToMovementsCommand { get; }
        public ICommand GoToPrizeStatusCommand { get; }

        public ICommand GoToEditProfileCommand { get; }
        public ICommand ReloadCommand { get; }

        private Color _availablePointsColor;
        public Color AvailablePointsColor { get => _availablePointsColor; set => _availablePointsColor = value; }

        private Color _exchangePointsColor;
        public Color ExchangePointsColor { get => _exchangePointsColor; set => _exchangePointsColor = value; }

        private Color _exchangeProductsColor;
        public Color ExchangeProductsColor { get => _exchangeProductsColor; set => _exchangeProductsColor = value; }

        private Color _pointsToExpireColor;
        public Color PointsToExpireColor { get => _pointsToExpireColor; set => _pointsToExpireColor = value; }
        public ICommand DeleteAccountCommand { get; }

        private bool isRefreshing;

        /// <summary>
        /// Raises a change notification on every set; Reload clears it to false on both its failure
        /// and its success path.
        /// </summary>
        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set
            {
                isRefreshing = value;
                OnPropertyChanged("IsRefreshing");
            }
        }

        public MyAccountViewModel()
        {
            GoToEditProfileCommand = new Command(async () => await GoToEditProfile());
            GoToPrizeStatusCommand = new Command(async () => await GotoPrizeStatus());
            GoToMovementsCommand = new Command(async () => await GoToMovements());
            ReloadCommand = new Command(() => Reload());
            DeleteAccountCommand = new Command(() => GoToDeleteAccount());

            // The four colors are looked up once, by resource key, in the application resource
            // dictionary; this instance keeps those values even if the dictionary changes later.
            Application.Current.Resources.TryGetValue("BlueMarine", out var resultAvailablePoints);
            AvailablePointsColor = (Color)resultAvailablePoints;

            Application.Current.Resources.TryGetValue("Red", out var resultExchangePoints);
            ExchangePointsColor = (Color)resultExchangePoints;

            Application.Current.Resources.TryGetValue("Primary", out var resultExchangeProducts);
            ExchangeProductsColor = (Color)resultExchangeProducts;

            Application.Current.Resources.TryGetValue("Yellow", out var resultPointsToExpire);
            PointsToExpireColor = (Color)resultPointsToExpire;
        }


        public void Init()
        {
            
        }

        /// <summary>
        /// Recomputed from the CustomerProfile singleton on every read: 0 points to expire gives
        /// false, 15 gives true.
        /// </summary>
        public bool ShowPointsToExpire 
        {
            get => CustomerProfile.Instance.PointsToExpire > 0;
        }

        /// <summary>
        /// Fetches the customer with a fresh customer-area session token and copies it into
        /// CustomerProfile.Instance only when the answer code is CORRECT; any other code leaves the
        /// stored profile as it was and shows a warning toast.
        /// </summary>
        private async void Reload()
        {
            var requestReloadCustomer = new GetCustomerRQ
            {
                Session = await TokenResource.Instance.CustomerArea()
            };
            GetCustomerRP responseProfile = await requestReloadCustomer.Send();
            if (responseProfile.AnswerCode != ClientCode.CORRECT)
            {
                ShowToastModal("Mi cuenta", "Ha ocurrido un error al actualizar la información.", ToastModal.Type.WARNING);
                IsRefreshing = false;
                return;
            }
            CustomerProfile.Instance.SetInfoFromCustomer(responseProfile.Customer);
            IsRefreshing = false;
        }

        /// <summary>
        /// Block is set before awaiting the route and cleared after it, so a second tap on any of
        /// the three guarded navigation commands returns early while one is pending.
        /// </summary>
        private async Task GoToMovements()
        {
            if (Block)
            {
                return;
            }
            Block = true;
            await Shell.Current.GoToAsync("TransasctionsPage");
            Block = false;
        }

        private async Task GotoPrizeStatus()
        {
            if (Block)
            {
                return;
            }
            Block = true;
            await Shell.Current.GoToAsync("prize_status");
            Block = false;
        }

        private async void GoToDeleteAccount()
        {
            // Looks up the profile's dynamic field whose Id equals DeleteAccountId; Find gives
            // null when none matches.
            PersonalInfoDynamicField deleteDynamicField = CustomerProfile.Instance.DynamicFields.Find(it => it.Id == CustomerProfile.Instance.DeleteAccountId);

            // The modal opens when the field is missing or its Value differs from
            // RequestDeleteAccountId as a string; with RequestDeleteAccountId 3 and Value "3" a
            // deletion is already requested and only the warning toast is shown.
            if (deleteDynamicField == null || deleteDynamicField.Value != CustomerProfile.Instance.RequestDeleteAccountId.ToString())
            {
                // Passing this as Interface gives the modal its way back to InitSurvey.
                await Shell.Current.Navigation.PushModalAsync(new DeleteAccountModalPage
                {
                    Interface = this
                });
            }
            else
            {
                ShowToastModal("Aviso", "Ya has iniciado un proceso de baja de cuenta.", ToastModal.Type.WARNING);
            }            
        }        

        private async Task GoToEditProfile()
        {
            if (Block)
            {
                return;
            }
            Block = true;
            await Shell.Current.GoToAsync("EditProfilePage");
            Block = false;
        }

        #region INTERFACE
        /// <summary>
        /// DeleteAccountProtocol member: pushes the survey modal onto the current Shell's
        /// navigation stack.
        /// </summary>
        public async void InitSurvey()
        {
            await Xamarin.Forms.Shell.Current.Navigation.PushModalAsync(new SurveyDeleteAccountModalPage());
        }
        #endregion
    }
}
