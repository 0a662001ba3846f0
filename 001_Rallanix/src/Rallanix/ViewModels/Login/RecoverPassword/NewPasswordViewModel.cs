/*
 * Drives the last step of password recovery, where the user enters the verification code and a new
 * password twice. The request command validates the form and sends a change-password-by-recovery
 * request carrying the email or mobile number held in the view model. On success it pushes a
 * success page. On Android a messaging subscription fills the code field automatically, and Cancel
 * drops back two pages at once.
 */
using Rallanix.Model.Entry;
using Rallanix.Resx;
using Rallanix.Views;
using Rallanix.Views.Login;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Acr.UserDialogs;
using Rallanix.DynamicResources;
using bravovan.CustomerArea.Request;
using bravovan.CustomerArea.Response;
using Rallanix.Views.Template;

namespace Rallanix.ViewModels.Login.RecoverPassword
{
    public class NewPasswordViewModel : BaseViewModel
    {
        public NumberEntry Code { get; set; }
        public PasswordEntry Password { get; set; }
        public PasswordEntry ConfirmPassword { get; set; }
        public string MobileNumber { get; set; }
        public string Email { get; set; }

        public NewPasswordViewModel()
        {
            Code = new NumberEntry { Label = AppResources.VerificationCode };
            Password = new PasswordEntry { Label = AppResources.NewPassword };
            ConfirmPassword = new PasswordEntry { Label = AppResources.ConfirmNewPassword };

            if (Device.RuntimePlatform == Device.Android)
            {
                // Any BaseViewModel sending "ReceiveMessage" with a string overwrites the code
                // field. This subscription exists only on Android.
                MessagingCenter.Subscribe<BaseViewModel, string>(this, "ReceiveMessage", (sender, args) =>
                {
                    Code.Value = args;
                });
            }

            RequestNewPasswordCommand = new Command(async () => await RequestNewPassword());
            CancelCommand = new Command(async () => await Cancel());
        }

        public ICommand RequestNewPasswordCommand { get; }
        public ICommand CancelCommand { get; }

        private async Task RequestNewPassword()
        {
            if (!ValidateForm()) return;

            if (Block) return;
            Block = true;
          
            // A null, empty or whitespace-only mobile number is sent as null. Otherwise
            // CountryInfo's country code is prepended with no separator, so "88887777" is sent as
            // that code immediately followed by those digits.
            var request = new ChangePasswordByRecoveryRQ
            {
                Session = await DynamicResources.TokenResource.Instance.CustomerArea(),
                Email = Email,
                Mobile = (MobileNumber == null || MobileNumber.Trim() == "") ? null : Common.CountryInfo.Instance.CountryCode() + MobileNumber,
                VerificationCode = Code.Value,
                NewPassword = Password.Value
            };

            var response = await request.Send();
            if (response.AnswerCode != ClientCode.CORRECT)
            {
                Block = false;
                ShowToastModal(AppResources.RecoverPassword, response.Message, ToastModal.Type.WARNING);
                return;
            }

            ChangePasswordSuccessPage page = new ChangePasswordSuccessPage();
            await Navigation.PushAsync(page, true);
            Block = false;
        }

        private bool ValidateForm()
        {
            // Each &= still runs the entry's Validate, so all three fields are checked even after
            // one fails. The two passwords are compared only once all three pass.
            bool validate = Code.Validate();
            validate &= Password.Validate();
            validate &= ConfirmPassword.Validate();

            if (!validate) return validate;

            if (Password.Value != ConfirmPassword.Value)
            {
                ShowToastModal(AppResources.Error, AppResources.WrongConfirmPassword, ToastModal.Type.WARNING);
                validate = false;
            }
            
            return validate;
        }

        private async Task Cancel()
        {
            // The loop body runs exactly once (counter is 1 only) and removes the page just below
            // the current one. PopAsync then removes the current page, so the stack needs at least
            // two pages.
            for (var counter = 1; counter < 2; counter++)
            {
                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
            }
            await Navigation.PopAsync();
        }
    }
}
