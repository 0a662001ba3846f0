/*
 * Collects an e-mail and, while ShowPhone is true, a mobile number, and validates them. It then
 * asks the backend for a recovery code, using the customer-area session token. On a correct answer
 * it opens ChangeRecoverPasswordPage with the same e-mail and the digits-only number. Block is
 * shared by both commands: it stops a second request from starting and stops Cancel from popping
 * the page while a request is in flight.
 */
using Rallanix.Common;
using Rallanix.Model.Entry;
using Rallanix.Resx;
using Rallanix.Service;
using Rallanix.Views.Login;
using Rallanix.Views.Template;
using Rallanix.WSClient.Model.Enum;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using bravovan.CustomerArea.Request;

namespace Rallanix.ViewModels.Login.RecoverPassword
{
    /// <summary>
    /// Asks for a recovery code by e-mail and mobile number, then opens the page that sets the new
    /// password with that code.
    /// </summary>
    public class RequestRecoverViewModel : BaseViewModel
    {
        public EmailEntry Email { get; set; }
        public PhoneEntry MobileNumber { get; set; }

        /// <summary>
        /// The field starts true without running the setter, so MobileNumber.Required keeps
        /// PhoneEntry's own value until ShowPhone is first assigned.
        /// </summary>
        private bool _showPhone = true;
        public bool ShowPhone
        {
            get => _showPhone;
            set
            {
                _showPhone = value;
                // A hidden phone field is not asked for.
                MobileNumber.Required = value;
                OnPropertyChanged(nameof(ShowPhone));
            }
        }

        public RequestRecoverViewModel()
        {
            Email = new EmailEntry { Label = AppResources.Email };
            MobileNumber = new PhoneEntry { Label = AppResources.MobileNumber };

            RequestPasswordCommand = new Command(async () => await RequestPassword());
            CancelCommand = new Command(async () => await Cancel());
        }

        public ICommand RequestPasswordCommand { get; }
        public ICommand CancelCommand { get; }

        private async Task RequestPassword()
        {
            if (!ValidateForm()) return;

            if (Block) return;
            Block = true;

            // Only the digits of the number are kept; the country code is added when it is sent.
            string mobile = ShowPhone && MobileNumber.Value != null ? new string(MobileNumber.Value.ToCharArray().Where(char.IsDigit).ToArray()) : null;
            string email = Email.Value == null || Email.Value.Trim() == "" ? null : Email.Value.Trim();

            // A number typed as "8888-7777" becomes "88887777" and is sent as the country code
            // followed by those digits. A blank or digit-free number, or a hidden phone field,
            // sends null for Mobile, and a blank or whitespace-only e-mail also goes as null.
            var request = new GenerateRecoveryCodeRQ
            {
                Session = await DynamicResources.TokenResource.Instance.CustomerArea(),
                Email = email,
                Mobile = string.IsNullOrEmpty(mobile) ? null : CountryInfo.Instance.CountryCode() + mobile,
                DeviceType = Device.RuntimePlatform == Device.iOS ? DeviceType.iOS : DeviceType.Android
            };

            var response = await request.Send();
            if (response.AnswerCode != ClientCode.CORRECT)
            {
                Block = false;
                ShowToastModal(AppResources.RecoverPassword, response.Message, ToastModal.Type.WARNING);
                return;
            }

            // The retriever is started before navigating so an early code can still be read.
            if (Device.RuntimePlatform == Device.Android)
            {
                DependencyService.Get<IPhoneService>()?.StartSMSRetriever(this);
            }

            ChangeRecoverPasswordPage page = new ChangeRecoverPasswordPage();
            // The next page gets the bare digits without the country code, as typed minus any
            // separators.
            page.ViewModel.MobileNumber = mobile;
            page.ViewModel.Email = email;
            await Navigation.PushAsync(page, true);
            Block = false;
        }

        private bool ValidateForm()
        {
            bool validate = Email.Validate();
            // Using &= instead of && runs both validations, so both fields show their errors at
            // once rather than stopping at the first failure.
            if (ShowPhone) validate &= MobileNumber.Validate();
            return validate;
        }

        private async Task Cancel()
        {
            if (Block) return;
            await Navigation.PopAsync();
        }
    }
}
