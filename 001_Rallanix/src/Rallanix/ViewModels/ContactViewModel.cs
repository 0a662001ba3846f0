/*
 * Backs the contact form, whose name, email, phone and message entries are prefilled from the
 * customer profile and sent as a ContactoRQ request. It also offers commands that open the phone
 * dialer, mail client and social links. Init loads the profile values into the entries. Send
 * validates every field, fills the request with a token and the configured channel, program and
 * user ids, and clears the message only on success.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Rallanix.Common;
using Rallanix.Configuration;
using Rallanix.Model.Entry;
using Rallanix.Model.Profile;
using Rallanix.Resx;
using Rallanix.WSClient.Alianzas.request;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    public class ContactViewModel : BaseViewModel
    {
        public BaseEntry Name { get; set; }
        public EmailEntry Email { get; set; }
        public PhoneEntry Phone { get; set; }
        public BaseEntry Message { get; set; }
        public bool ShowFacebook { get; set; } = true;
        public bool ShowInstagram { get; set; } = true;
        public bool ShowYoutube { get; set; } = true;
        public bool ShowTwitter { get; set; } = true;

        public bool ShowSocialLine { get; set; }
        public string LocalEmail { get; set; }
        public string LocalNumber { get; set; }
        public string Schedule { get; set; }

        public ICommand GoToCommand { get; set; }
        public ICommand SendCommand { get; set; }
        public ICommand PhoneCommand { get; }
        public ICommand MailCommand { get; }

        public ContactViewModel()
        {
            SendCommand = new Command(async () => await Send());
            Name = new BaseEntry { Label = AppResources.ContactName };
            Email = new EmailEntry { Label = AppResources.Email };
            Phone = new PhoneEntry { Label = AppResources.MobileNumber };
            Message = new BaseEntry { Label = AppResources.ContactMessage };
            PhoneCommand = new Command(async () => await Launcher.OpenAsync("tel:+" + AppResources.ContactNumberPhone));
            MailCommand = new Command(async () => await Launcher.OpenAsync("mailto:" + AppResources.ContactEmail));
            GoToCommand = new Command<string>(async (s) => await GoTo(s));
            // Each social link is shown only when its resource string is not empty, and the
            // separator line only when all four are.
            ShowFacebook = AppResources.ContactFacebook != "";
            ShowTwitter = AppResources.ContactTwitter != "";
            ShowInstagram = AppResources.ContactInstagram != "";
            ShowYoutube = AppResources.ContactYoutube != "";
            ShowSocialLine = ShowFacebook && ShowTwitter && ShowInstagram && ShowYoutube;
        }

        public void Init()
        {
            Name.Value = CustomerProfile.Instance.Name;
            Email.Value = CustomerProfile.Instance.Email;
            string value = "";
            // The stored number is reduced to digits, and the country code is cut off by its
            // length rather than by matching it. With a three-character code, "+123 4567890"
            // becomes "1234567890" and then "4567890". A number no longer than the code leaves
            // Phone unchanged.
            if (CustomerProfile.Instance.MobileNumber != null)
                value = string.Join("", CustomerProfile.Instance.MobileNumber.ToCharArray().Where(char.IsDigit));
            if (value.Length > CountryInfo.Instance.CountryCode().Length)
                Phone.Value = value.Substring(CountryInfo.Instance.CountryCode().Length);
        }

        public void Clear()
        {
            Message.Value = "";
        }

        public async Task Send()
        {
            // Validation comes first; Block then stops a second tap from sending again while a
            // request is awaited.
            if (!Validate()) return;
            if (Block) return;
            Block = true;
            ContactoRQ rq = new ContactoRQ();
            rq.Token = await Rallanix.DynamicResources.TokenResource.Instance.Alianzas();
            rq.IdCanal = Rallanix.Configuration.Configuration.Instance.AlianzasidCanal;
            rq.IdPrograma = Rallanix.Configuration.Configuration.Instance.AlianzasidPrograma;
            // Device id is 2 on Android and 3 on any other platform.
            rq.IdDispositivo = (short)(Device.RuntimePlatform == "Android" ? 2 : 3);
            rq.Nombre = Name.Value;
            rq.Celular = Phone.Value;
            rq.EmailRemitente = Email.Value;
            rq.EmailDestinatario = Rallanix.Configuration.Configuration.Instance.EMAIL_CONTACT;
            rq.Asunto = AppResources.ContactSubject;
            rq.cuerpoMsj = Message.Value;
            rq.IdUsuario = Rallanix.Configuration.Configuration.Instance.AlianzasidUsuario;
            var response = await rq.Send();
            // Block is released before the result is checked, so the form is usable again after
            // both an error and a success.
            Block = false;
            // An AnswerCode of 100 is the only success; any other code shows the service's message
            // and keeps the typed message.
            if (response.AnswerCode != 100)
            {
                ShowToastModal(AppResources.Contact, response.Message, Views.Template.ToastModal.Type.ERROR);
                return;
            }
            Clear();
            ShowToastModal(AppResources.Contact, AppResources.MessageSended, Views.Template.ToastModal.Type.SUCCESS);
        }

        public bool Validate()
        {
            // Uses &= rather than && so every entry's Validate runs even after an earlier one
            // fails.
            bool validate = Name.Validate();
            validate &= Email.Validate();
            validate &= Phone.Validate();
            validate &= Message.Validate();
            return validate;
        }

        public async Task GoTo(string url)
        {
            // Null or empty links are ignored instead of opening the browser.
            if (url == null || url == "") return;
            await Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
        }
    }
}
