/*
 * Drives a change-password form. The three password entries are checked locally, then the current
 * password is confirmed by a login request for the stored username. Only if that answer is CORRECT
 * is a change-password request sent with the new value. On success the stored credentials are
 * replaced and the shell moves to the success page; any failed answer shows a warning toast and
 * stops the sequence.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Rallanix.Common;
using Rallanix.DynamicResources;
using Rallanix.Model.Entry;
using Rallanix.Model.Profile;
using Rallanix.Resx;
using Rallanix.Session;
using Rallanix.Views.Template;
using bravovan.CustomerArea.Request;
using bravovan.CustomerArea.Response;
using Rallanix.WSClient.Model.Enum;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    public class PasswordViewModel:BaseViewModel
    {
        public PasswordLoginEntry CurrentPassword { get; set; }
        public PasswordEntry NewPassword { get; set; }
        public PasswordEntry ConfirmNewPassword { get; set; }

        public ICommand SaveCommand { get; }

        public PasswordViewModel()
        {
            CurrentPassword = new PasswordLoginEntry()
            {
                Label = Resx.AppResources.CurrentPassword
            };
            NewPassword = new PasswordEntry()
            {
                Label = Resx.AppResources.NewPassword
            };
            ConfirmNewPassword = new PasswordEntry()
            {
                Label = Resx.AppResources.ConfirmNewPassword
            };
            // Wraps Save in an async lambda so the bound button starts the whole
            // verify-then-change sequence.
            SaveCommand = new Command(async () => await Save());
        }

        public async Task Save()
        {
            // A failed local check stops before any network call.
            if (!Validate()) return;

            LoginRQ loginRQ = new LoginRQ();
            // Each request fetches its own session from TokenResource; the change request below
            // fetches again instead of reusing this one.
            loginRQ.Session = await TokenResource.Instance.CustomerArea();
            loginRQ.Password = CurrentPassword.Value;
            loginRQ.Username = CustomerProfile.Instance.Username;
            // Any platform other than iOS is reported as Android.
            loginRQ.DeviceType = Device.RuntimePlatform == "iOS" ? DeviceType.IOS : DeviceType.ANDROID;
            LoginRP verifyPassword = await loginRQ.Send();
            // Every answer code other than CORRECT is shown as an invalid current password,
            // whatever the server's reason.
            if (verifyPassword.AnswerCode != ClientCode.CORRECT)
            {
                ShowToastModal(AppResources.ChangePassword, AppResources.CurrentPasswordInvalid,ToastModal.Type.WARNING);
                return;
            }
            bravovan.CustomerArea.Request.ChangePasswordRQ request = new bravovan.CustomerArea.Request.ChangePasswordRQ();
            request.Session = await TokenResource.Instance.CustomerArea();
            request.Password = NewPassword.Value;
            bravovan.CustomerArea.Response.ChangePasswordRP response = await request.Send();
            if (response.AnswerCode != ClientCode.CORRECT)
            {
                // Here the server's own message is shown, unlike the fixed text used for the login
                // check.
                ShowToastModal(AppResources.ChangePassword, response.Message, ToastModal.Type.WARNING);
                return;
            }
            // Saves the new password for the same username, and only after the server has accepted
            // the change.
            await Principal.SetToken(CustomerProfile.Instance.Username, NewPassword.Value);
            await Shell.Current.GoToAsync($"//home/success?type={SuccessViewModel.Type.UPDATE_PASSWORD}");
        }

        public bool Validate()
        {
            // The &= operator does not short-circuit, so all three entries run Validate and show
            // their own errors even after one fails.
            var allValid = CurrentPassword.Validate();
            allValid &= NewPassword.Validate();
            allValid &= ConfirmNewPassword.Validate();
            if (!allValid) return allValid;

            // The mismatch is checked only once every entry has passed on its own, so this toast
            // never adds to field errors.
            if (NewPassword.Value != ConfirmNewPassword.Value)
            {
                allValid = false;
                ShowToastModal(AppResources.ChangePassword, AppResources.InvalidConfirmPassword,ToastModal.Type.WARNING);
            }
            return allValid;
        }
    }
}
