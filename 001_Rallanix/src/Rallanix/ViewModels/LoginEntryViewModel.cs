/*
 * Handles the login entry screen, where the user types an identity document. Login looks the
 * document up with a terminal session token and routes by result: unknown customers go to new
 * registration, status 0 to first-login registration, status 1 to the password page, and status 5
 * gets a recovery prompt. Block keeps commands from running twice while one is in progress, and
 * CompleteCustomerProfile.Instance.Profile carries the found customer, or null, to the next page.
 */
using Rallanix.DynamicResources;
using Rallanix.Model.Entry;
using Rallanix.Resx;
using Rallanix.Views.Login;
using Rallanix.Views.Template;
using Rallanix.WSClient.Terminal.Request;
using Rallanix.WSClient.Terminal.Response;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    public class LoginEntryViewModel : BaseViewModel
    {
        /// <summary>
        /// Validated as a Nicaraguan identity document; its Value is both the search key and the
        /// document prefilled on registration.
        /// </summary>
        public DocumentEntry Username { get; set; }
        

        public LoginEntryViewModel()
        {
            // Commands initialization
            LoginCommand = new Command(async () => await Login());
            RegistrationCommand = new Command(async () => await Registration());
            RecoverPasswordCommand = new Command(GoRecoverPassword);

            //Properties initialization
            Username = new DocumentEntry()
            {
                Label = AppResources.LoginLabel,
                Type = DocumentEntry.DocumentType.NICARAGUA_DOCUMENT,
            };       
        }

        public ICommand LoginCommand { get; }
        public ICommand RegistrationCommand { get; }
        public ICommand RecoverPasswordCommand { get; }

        bool recoverPassword = false;


        
        /// <summary>
        /// Set to true only when Login finds a customer with status 5.
        /// </summary>
        public bool RecoverPassword
        {
            get => recoverPassword; set
            {
                recoverPassword = value;
                OnPropertyChanged("RecoverPassword");
            }
        }




        /// <summary>
        /// Clears any stored profile first so the registration page starts empty; Block is held
        /// through the 150 ms delay and the push.
        /// </summary>
        public async Task Registration()
        {

            if (Block)
                return;

            Block = true;
            await Task.Delay(150);
            CompleteCustomerProfile.Instance.Profile = null;
            var registerPage = RegistrationPage(TypeRegister.NEW);
            await Navigation.PushAsync(registerPage, true);
            Block = false;
        }

        private async void GoRecoverPassword()
        {
            if (Block)
                return;

            Block = true;
            var recoverPage = new RequestRecoverPasswordPage();
            await Navigation.PushAsync(recoverPage, true);
            Block = false;
        }

        public async Task Login()
        {


            // Validation failure returns before Block is touched, so nothing needs releasing.
            if (!Username.Validate())
            {
                return;

            }
            if (Block)
                return;

            Block = true;
            SearchCustomerByIdentityCardRQ request = new SearchCustomerByIdentityCardRQ();
            request.SessionID = await TokenResource.Instance.Terminal();
            request.IdentityCard = Username.Value;
            SearchCustomerByIdentityCardRP response = await request.Send();
            // Block must be released before returning here, otherwise every command on this screen
            // would stay ignored.
            if (response.AnswerCode != ClientCode.CORRECT)
            {
                Block = false;
                ShowToastModal("Rallanix", response.Message, ToastModal.Type.WARNING);
                return;
            }
            // The response can hold several customers, so only the one whose identity card equals
            // the typed document is used.
            var customer = response.CustomerList.Find(x => x.PersonalInfo.IdentityCard == Username.Value);
            // No exact match means a new customer: registration opens with the document already
            // filled in.
            if (customer == null)
            {
                CompleteCustomerProfile.Instance.Profile = null;

                var registerPage = RegistrationPage(TypeRegister.NEW);
                registerPage.ViewModel.Document = this.Username.Value;
                await Navigation.PushAsync(registerPage, true);
                Block = false;
                return;

            }
            CompleteCustomerProfile.Instance.Profile = customer;
            // Statuses other than 0, 1 and 5 keep the stored profile but only release Block.
            if (customer.Customer_area_status == 0)
            {

                var registerPage = RegistrationPage(TypeRegister.FIRST_LOGIN);
                registerPage.ViewModel.Document = this.Username.Value;
                await Navigation.PushAsync(registerPage, true);

            }
            else if (customer.Customer_area_status == 1)
            {
                var passwordPage = PasswordPage();
                // The password page gets the customer's UserName, not the typed document.
                passwordPage.ModelView.Username.Value = customer.PersonalInfo.UserName;
                await Navigation.PushAsync(passwordPage, true);
                
            }
            else if (customer.Customer_area_status == 5)
            {
                ShowToastModal("Rallanix", "Para poder iniciar sesión, concluye tu proceso de recuperación de contraseña", ToastModal.Type.WARNING);
                RecoverPassword = true;
            }
            Block = false;


        }


        /// <summary>
        /// Both factories return the Nicaragua-specific page types, matching the document type set
        /// on Username.
        /// </summary>
        PasswordPage PasswordPage()
        {
            return new Views.Login.Nicaragua.PasswordPage();
        }

        RegistrationPage RegistrationPage(TypeRegister type)
        {
            return new Views.Login.Nicaragua.RegistrationPage(type);
        }
    }
}
