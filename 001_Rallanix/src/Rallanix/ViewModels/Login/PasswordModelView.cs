/*
 * Handles the login screen. The login command checks the password entry and opens a session with
 * the entered document and password. On success it registers the device's push player id with the
 * customer area once per username, then replaces the main page with the app shell. The recover
 * command pushes the password recovery page. Both commands share the base Block flag, so a second
 * tap while one is running is ignored.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Rallanix.Resx;
using Rallanix.Model.Entry;
using Rallanix.Views;
using Rallanix.Views.Login;
using Rallanix.Model.Profile;
using Rallanix.Views.Template;
using Rallanix.Session;
using Rallanix.WSClient.Model.Enum;
using Acr.UserDialogs;
using Rallanix.Common;
using bravovan.CustomerArea.Request;

namespace Rallanix.ViewModels.Login
{
    public class PasswordModelView : BaseViewModel
    {
        public DocumentEntry Username { get; set; }
        public PasswordLoginEntry Password { get; set; }

        public PasswordModelView()
        {
            Username = new DocumentEntry();
            Password = new PasswordLoginEntry { Label = AppResources.PasswordLogin };

            LoginCommand = new Command(async () => await Login());
            RecoverPasswordCommand = new Command(async () => await RecoverPassword());
        }

        public ICommand LoginCommand { get; }
        public ICommand RecoverPasswordCommand { get; }

        /// <summary>
        /// Only the password entry is validated here. This check runs before the Block guard, so
        /// invalid input returns without ever setting Block.
        /// </summary>
        private async Task Login()
        {
            if (!Password.Validate())
            {
                return;
            }

            if (Block) return;
            Block = true;

            // InitSessionLogin yields a success flag and a message. On failure Block is cleared so
            // the user can try again.
            var (success, errorMessage) = await Principal.InitSessionLogin(Username.Value, Password.Value);
            if (!success)
            {
                ShowToastModal("Error", errorMessage, ToastModal.Type.ERROR);
                Block = false;
                HideLoading();
                return;
            }

            // Registration is skipped when no player id is known. An empty GetPlayerID result
            // means this username has not been registered yet, and storing "1" after a CORRECT
            // answer stops later logins from sending it again.
            if (OneSignalID.Instance.PlayerID != "")
            {
                if (OneSignalID.Instance.GetPlayerID(Username.Value) == string.Empty)
                {
                    var requestSPID = new SendPlayerIdRQ
                    {
                        Session = await DynamicResources.TokenResource.Instance.CustomerArea(),
                        PlayerId = OneSignalID.Instance.PlayerID,
                        DeviceType = Device.RuntimePlatform == Device.iOS ? DeviceType.iOS : DeviceType.Android,
                        Status = 1,
                    };

                    var responseSPID = await requestSPID.Send();
                    if (responseSPID.AnswerCode == ClientCode.CORRECT)
                    {
                        OneSignalID.Instance.SetPlayerID(Username.Value, "1");
                    }
                }
            }

            // MainPage must be replaced first: Shell.Current then refers to the new AppShell,
            // which the cast on the next line relies on.
            Application.Current.MainPage = new AppShell();
            ((AppShell)Shell.Current).RegisterDynamicMenu();
            Block = false;
        }

        

        private async Task RecoverPassword()
        {
            if (Block) return;
            Block = true;
            RequestRecoverPasswordPage recoverPage = new RequestRecoverPasswordPage();
            await Navigation.PushAsync(recoverPage, true);
            Block = false;
        }
    }
}
