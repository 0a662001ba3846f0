/*
 * Confirms a registration with a verification code that the user types in. On Android the code can
 * also arrive through a MessagingCenter "ReceiveMessage" message, which fills the entry.
 * VerifyCode validates the entry, guards with Block and branches on the TypeRegister given to the
 * constructor. FIRST_LOGIN verifies the code, saves form data onto the existing profile, then sets
 * username and password. NEW sends one registration request that carries the code. Each path reads
 * CustomerData, so it must be assigned before the command runs. Any failed step shows a warning
 * toast and stops.
 */
using Rallanix.Common;
using Rallanix.Common.Converters;
using Rallanix.DynamicResources;
using Rallanix.Model;
using Rallanix.Model.Entry;
using Rallanix.Model.UserRegistration;
using Rallanix.Resx;
using Rallanix.Views;
using Rallanix.Views.Template;
using Rallanix.WSClient.BackOffice.Request;
using Rallanix.WSClient.Model;
using MonkeyCache.FileStore;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using NumberEntry = Rallanix.Model.Entry.NumberEntry;

namespace Rallanix.ViewModels
{
    public class VerifyCodeViewModel : BaseViewModel
    {
        #region ENTRY



        private Model.CustomerData _customerData;

        public NumberEntry Code { get; set; }

        public Model.CustomerData CustomerData
        {
            get => _customerData;
            set
            {
                _customerData = value;

                OnPropertyChanged(nameof(CustomerData));
            }
        }

        /// <summary>
        /// Set once by the constructor, it decides which registration flow VerifyCode runs.
        /// </summary>
        private TypeRegister TypeRegister { get; set; }

        #endregion

        public VerifyCodeViewModel(TypeRegister typeRegister)
        {

            this.TypeRegister = typeRegister;

            VerifyCodeCommand = new Command(async () => await VerifyCode());

            Code = new NumberEntry { Label = AppResources.VerifyCode };

            // The subscription is made only on Android. It accepts messages whose sender is a
            // BaseViewModel and writes the string payload straight into the code entry.
            if(Device.RuntimePlatform == Device.Android)
            {
                MessagingCenter.Subscribe<BaseViewModel, string>(this, "ReceiveMessage", (sender, args) =>
                {
                    Code.Value = args;

                });
            }
            




            VerifyCodeCommand = new Command(async () => await VerifyCode());

            CancelCommand = new Command(async () => await Cancel());
        }

        public ICommand VerifyCodeCommand { get; }


        public ICommand CancelCommand { get; set; }

        public object SessionID { get; private set; }

        public async Task VerifyCode()
        {
            //Validate Form
            if (!Validate())
                return;
            if (Block)
                return;
            Block = true;

            // Two separate checks: a TypeRegister other than FIRST_LOGIN or NEW runs neither flow
            // and only releases Block.
            if (this.TypeRegister == TypeRegister.FIRST_LOGIN)
                await RegistrationFirstLogin();

            if (this.TypeRegister == TypeRegister.NEW)
                await RegistrationNewUser();


            // Both flows return here even after an early failure, so Block is always released once
            // the awaited flow completes.
            Block = false;
        }

        public async Task Cancel()
        {
            // Removes the page just below this one, then pops this one, which returns two levels
            // back. The stack needs at least two pages.
            Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
            await Navigation.PopAsync();
        }

        #region VALIDATE

        public bool Validate()
        {
            return Code.Validate();
        }

        #endregion


        #region REGISTER REQUESTS
        private async Task RegistrationFirstLogin()
        {
            // First step of the first-login flow: the back office checks the code for the customer
            // id held in CompleteCustomerProfile.
            var request = new VerifyCodeByCustomerRQ
            {
                SessionID = await TokenResource.Instance.BackOffice(),
                VerificationCode = Code.Value,
                CustomerID = CompleteCustomerProfile.Instance.Profile.Id
            };

            var response = await request.Send();

            //ERROR ON CODE
            if (response.AnswerCode != ClientCode.CORRECT)
            {
                this.ShowToastModal(AppResources.Register, response.Message, ToastModal.Type.WARNING);
                return;
            }

            // Builds the modified customer from CompleteCustomerProfile.Instance.Profile, with its
            // fields overwritten by form values. It is sent only after the code has been accepted.
            var customerRQ = this.GenerateRequestFirstLogin();

            var requestCustomer = new WSClient.BackOffice.Request.ModifyCustomerRQ
            {
                SessionID = await TokenResource.Instance.BackOffice(),
                Customer = customerRQ
            };

            var modifyRP = await requestCustomer.Send();

            if (modifyRP.AnswerCode != ClientCode.CORRECT)
            {
                this.ShowToastModal(AppResources.Register, modifyRP.Message, ToastModal.Type.WARNING);
                return;
            }

            // The last step sets the password from the form and keeps the username already on the
            // profile. The success page is pushed only if all three calls return CORRECT.
            var modifyUsernameAndPasswordRequest = new bravovan.BackOffice.Request.ModifyUsernameAndPasswordRQ
            {
                SessionID = await TokenResource.Instance.BackOffice(),
                CustomerId = CompleteCustomerProfile.Instance.Profile.Id,
                Password = CustomerData.Password.Value,
                Username = CompleteCustomerProfile.Instance.Profile.PersonalInfo.UserName
            };

            var modifyUsernameAndPassword = await modifyUsernameAndPasswordRequest.Send();

            if (modifyUsernameAndPassword.AnswerCode != ClientCode.CORRECT)
            {
                this.ShowToastModal("Registro", modifyUsernameAndPassword.Message, ToastModal.Type.WARNING);
                return;
            }

            await Navigation.PushAsync(new SuccessPage { Type = SuccessViewModel.Type.REGISTER_LOGIN.ToString() });
        }

        #region FIRST LOGIN

        private CustomerTerminal GenerateRequestFirstLogin()
        {
            var customerRQ = CompleteCustomerProfile.Instance.Profile;

            //Personal info

            customerRQ.PersonalInfo.Name = CustomerData.Name.Value;
            customerRQ.PersonalInfo.Surname = CustomerData.Lastname.Value;
            // The mobile number is the country code prefix followed by the typed number. For
            // example, "+1" and "5550100" give "+15550100".
            customerRQ.PersonalInfo.MobileContactData = CountryInfo.Instance.CountryCode() + CustomerData.MobileNumber.Value;
            customerRQ.PersonalInfo.MailContactData = CustomerData.Email.Value;
            customerRQ.PersonalInfo.Address = CustomerData.Address.Value;
            customerRQ.PersonalInfo.Gender = CustomerData.Gender.Value;
            customerRQ.PersonalInfo.Country = Configuration.Configuration.Instance.CountryCode;
            // The ?. operators leave GeoLevel1 and GeoLevel2 null when no state or delegation is
            // chosen.
            customerRQ.PersonalInfo.GeoLevel1 = CustomerData.State.Value?.GetSelectedId();
            customerRQ.PersonalInfo.GeoLevel2 = CustomerData.Delegation.Value?.GetSelectedId();
            customerRQ.PersonalInfo.Address = CustomerData.Address.Value;
            customerRQ.Customer_area_status = 1;

            //Privacy policy

            customerRQ.PersonalInfo.Privacy.UsedForStatistics = CustomerData.UseOfDataToBeShared.Show ? CustomerData.UseOfDataToBeShared.Value : CustomerData.TermsAndContitions.Value;
            // When an optional consent checkbox is shown, its value is used. When it is hidden,
            // terms acceptance is used instead. CanComunicaVerification falls back to false. Here
            // statistics follows the shared-data checkbox.
            customerRQ.PersonalInfo.Privacy.UsedForPromotions = CustomerData.UseOfDataForPromotions.Show ?  CustomerData.UseOfDataForPromotions.Value : CustomerData.TermsAndContitions.Value;
            customerRQ.PersonalInfo.Privacy.UsedByOthers = CustomerData.UseOfDataToBeShared.Show ? CustomerData.UseOfDataToBeShared.Value : CustomerData.TermsAndContitions.Value;
            customerRQ.PersonalInfo.Privacy.CanComunicaVerification = CustomerData.UseOfDataForPromotions.Show ? CustomerData.UseOfDataForPromotions.Value : false;

            //dynamic Field
            customerRQ.PersonalInfo.DynamicFieldList = CustomerData.DynamicFields.FindAll(it => it.Value != null).ConvertAll(Converters.FormToRequestDynamicField);

            // The returned profile also carries only the dynamic fields whose value is non-null,
            // converted by FormToRequestDynamicField.
            return customerRQ;

        }

        #endregion

        #region NEW USER

        private async Task RegistrationNewUser()
        {

            // One request carries the code, the password, the campaign and category ids from
            // Configuration, and the personal info, so the code is checked and the account created
            // in a single call.
            var requestRegistration = new Rallanix.WSClient.CustomerArea.Request.RegistrationVCWithVerificationCodeRQ
            {
                Session = await TokenResource.Instance.CustomerArea(),
                VerificationCode = Code.Value,
                Password = CustomerData.Password.Value,
                Customer = new WSClient.Model.CustomerRegistrationVC
                {
                    CampaignId = Configuration.Configuration.Instance.CustomerCampaignID,
                    CategoryId = Configuration.Configuration.Instance.FinalUserCategory,
                    PersonalInfo = GeneratePersonalInfoRequest()
                }
            };

            var response = await requestRegistration.Send();

            if (response.AnswerCode != ClientCode.CORRECT)
            {
                this.ShowToastModal(AppResources.Register, response.Message, ToastModal.Type.WARNING);
                return;
            }


            await Navigation.PushAsync(new SuccessPage { Type = SuccessViewModel.Type.REGISTER_LOGIN.ToString() });
        }

        private CustomerPersonalInfo GeneratePersonalInfoRequest()
        {
            // Differs from the first-login mapping. The identity card comes from DNI.CleanValue,
            // zip and a third geo level from Colony are included, and UsedForStatistics follows
            // terms acceptance directly.
            var request = new CustomerPersonalInfo
            {
                Name = CustomerData.Name.Value,
                Surname = CustomerData.Lastname.Value,
                IdentityCard = CustomerData.DNI.CleanValue,
                MobileContactData = CountryInfo.Instance.CountryCode() + CustomerData.MobileNumber.Value,
                MailContactData = CustomerData.Email.Value,
                Birthdate = CustomerData.DateOfBirth.Value != null ? CustomerData.DateOfBirth.Value : null,
                Gender = CustomerData.Gender.Value,

                Zip = CustomerData.ZipCode.Value,

                Country = Configuration.Configuration.Instance.CountryCode,

                GeoLevel1 = CustomerData.State.Value?.GetSelectedId(),
                GeoLevel2 = CustomerData.Delegation.Value?.GetSelectedId(),
                GeoLevel3 = CustomerData.Colony.Value?.GetSelectedId(),

                DynamicFieldList = CustomerData.DynamicFields.FindAll(it => it.Value != null).ConvertAll(Converters.FormToRequestDynamicField),

                Privacy = new PersonalInfoPrivacy
                {
                    UsedForStatistics = CustomerData.TermsAndContitions.Value,
                    UsedForPromotions = CustomerData.UseOfDataForPromotions.Show ? CustomerData.UseOfDataForPromotions.Value : CustomerData.TermsAndContitions.Value,
                    UsedByOthers = CustomerData.UseOfDataToBeShared.Show ? CustomerData.UseOfDataToBeShared.Value : CustomerData.TermsAndContitions.Value,
                    CanComunicaVerification = CustomerData.UseOfDataForPromotions.Show ? CustomerData.UseOfDataForPromotions.Value : false
                },
                Address = CustomerData.Address.Value
            };

            return request;
        }

        #endregion


        #endregion

    }
}
