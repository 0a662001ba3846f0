/*
 * Drives the registration form used both for a first login and for a new sign-up, depending on
 * TypeRegister. SearchResources loads the field attributes and customer data, fills defaults from
 * the stored profile on a first login, loads first-level geo levels into States and wires the
 * state picker to ChangeState, which reloads Delegations. The static InitEdit flag makes
 * SearchResources do its work only once until Return or a successful save clears it. SaveData
 * validates, guards with Block, then sends a verification-code request and, on success, pushes
 * VerifyCodePage carrying the same CustomerData instance.
 */
using System.Windows.Input;
using Xamarin.Forms;
using System.Threading.Tasks;
using Rallanix.Configuration;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Rallanix.Resx;
using Rallanix.DynamicResources;
using bravovan.BackOffice.Request;
using Rallanix.Views.Login.Mexico;
using Rallanix.Service;
using Rallanix.WSClient.CustomerArea.Request;
using bravovan.BackOffice.Response;
using Rallanix.WSClient.Model.Enum;
using Rallanix.WSClient.Model;
using Rallanix.Model.UserRegistration;
using Rallanix.Model.Entry;
using Xamarin.Essentials;
using Rallanix.Views.Template;
using Rallanix.Common;
using RadioEntry = Rallanix.Model.UserRegistration.RadioEntry;
using PickerEntry = Rallanix.Model.UserRegistration.PickerEntry;
using PasswordEntry = Rallanix.Model.UserRegistration.PasswordEntry;

namespace Rallanix.ViewModels
{
    public class LoginRegistrationViewModel : BaseViewModel
    {
        Rallanix.Model.CustomerData _customerData;
        public Rallanix.Model.CustomerData CustomerData {
            get { return _customerData; }
            set {
                _customerData = value;
                OnPropertyChanged("CustomerData");
            }
        }


        /// <summary>
        /// Set to false by SearchResources when the loaded data has no name or no dynamic fields,
        /// hiding the form.
        /// </summary>
        bool _showRegisterView = true;
        public bool ShowRegisterView {
            get { return _showRegisterView; }
            set {
                _showRegisterView = value;
                OnPropertyChanged("ShowRegisterView");
            }
        }

        /// <summary>
        /// Recomputed in SearchResources: true only when the loaded state list is empty.
        /// </summary>
        bool _showRequriedCountry = true;
        public bool ShowRequiredCountry
        {
            get { return _showRequriedCountry; }
            set
            {
                _showRequriedCountry = value;
                OnPropertyChanged("ShowRequiredCountry");
            }
        }

        /// <summary>
        /// Recomputed in ChangeState: true only when the selected state yields no delegations.
        /// </summary>
        bool _showRequriedState = true;
        public bool ShowRequiredState
        {
            get { return _showRequriedState; }
            set
            {
                _showRequriedState = value;
                OnPropertyChanged("ShowRequiredState");
            }
        }

        bool _showRequriedDelegation = true;
        public bool ShowRequiredDelegation
        {
            get { return _showRequriedDelegation; }
            set
            {
                _showRequriedDelegation = value;
                OnPropertyChanged("ShowRequiredDelegation");
            }
        }

        RadioEntry documentType;
        public RadioEntry DocumentType
        {
            get
            {
                return documentType;
            }
            set
            {
                documentType = value;
                OnPropertyChanged("DocumentType");
            }
        }

        /// <summary>
        /// Copied into CustomerData.DNI at the end of SearchResources, so it must be set before
        /// that call.
        /// </summary>
        public string Document { get; set; }

        public bool _showView;
        public bool ShowView {
            get { return _showView; }
            set {
                _showView = value;
                OnPropertyChanged("ShowView");
            }
        }

        public bool ShowCountry { get; set; } = true;

        public string Country { get; set; }

        public TypeRegister TypeRegister { get; set; }

        public ICommand SaveCommand { get; }
        public ICommand ReturnCommand { get; }
        public ICommand OpenURLCommand { get; }

        /// <summary>
        /// Static, so one flag is shared by every instance. Once SearchResources sets it, later
        /// calls on any instance return at once until Return, SaveDataFirstLogin or SaveDataNew
        /// resets it.
        /// </summary>
        static bool InitEdit { get; set; }

        public LoginRegistrationViewModel(TypeRegister typeRegister)
        {
            ShowView = false;
            this.TypeRegister = typeRegister;
            SaveCommand = new Command(async () => await SaveData());
            ReturnCommand = new Command(async () => await Return());
            OpenURLCommand = new Command<string>(async (u) => await OpenURL(u));
            Country = AppResources.CountryName;
        }

        public async Task SearchResources()
        {
            // Rerunning would clean and reset every field, so a form that is already set up keeps
            // what the user typed.
            if (InitEdit) return;

            // Uses the profile's balance category, falling back to the configured final-user
            // category when the profile or its balance data is null. The second argument is true
            // only on a first login.
            await CustomerDataResource.Instance.SearchFieldsAttributes(
                CompleteCustomerProfile.Instance.Profile?.BalanceData?.Category ?? Configuration.Configuration.Instance.FinalUserCategory,
                TypeRegister == TypeRegister.FIRST_LOGIN);

            CustomerData = CustomerDataResource.Instance.CustomerData;

            if (CustomerData == null || CustomerData.Name == null || CustomerData.DynamicFields == null)
            {
                ShowRegisterView = false;
                return;
            }
            ShowRegisterView = true;
            // Values are cleared before defaults are applied, so only profile data and fresh input
            // end up in the form.
            CustomerData.CleanValues();

            if (TypeRegister == TypeRegister.FIRST_LOGIN)
                FieldDefaultValue();
            CustomerData.Branch = new PickerEntry(false, false, false) { Label = AppResources.Branch };

            // States is cleared and refilled in place rather than replaced, so bindings keep the
            // same collection instance.
            List<GeoLevel> states = await GeoLevelsResources.Instance.GeoLevels1();
            States.Clear();
            foreach (GeoLevel state in states)
            {
                States.Add(state);
            }
            CustomerData.State.Value = null;

            ShowRequiredCountry = States.Count == 0;

            // Old handlers are removed first; without this each run would add one more handler and
            // ChangeState would fire several times per selection.
            CustomerData.State.RemoveAllEvents();
            CustomerData.State.ElementChanged += async (sender, e) => await ChangeState();

            CustomerData.Delegation.RemoveAllEvents();

            // Password fields are rebuilt on each run, so they start empty even when other fields
            // are prefilled.
            CustomerData.Password = new PasswordEntry(true, false, true) { Label = AppResources.Password };
            CustomerData.ConfirmPassword = new PasswordEntry(true, false, true) { Label = AppResources.ConfirmPassword };

            if (TypeRegister == TypeRegister.FIRST_LOGIN)
            {
                CustomerTerminal profile = CompleteCustomerProfile.Instance.Profile;
                // Zero or null means no level was stored. First() throws if a stored id is missing
                // from the loaded list.
                if ((profile.PersonalInfo.GeoLevel1 ?? 0) != 0)
                {
                    CustomerData.State.Value = States.Where(it => it.Id == profile.PersonalInfo.GeoLevel1.Value).First();
                    // Awaited so Delegations holds this state's list before the GeoLevel2 lookup
                    // below; otherwise First would search a stale or empty list. ChangeState
                    // clears Delegation.Value, which the next block then sets.
                    await ChangeState();
                }
                if ((profile.PersonalInfo.GeoLevel2 ?? 0) != 0)
                {
                    CustomerData.Delegation.Value = Delegations.Where(it => it.Id == profile.PersonalInfo.GeoLevel2.Value).First();
                }
                if ((profile.PersonalInfo.GeoLevel3 ?? 0) != 0)
                {
                    // Colonies is never filled in this class, so the colony stays unset unless
                    // another caller has added it.
                    CustomerData.Colony.Value = Colonies.Where(it => it.Id == profile.PersonalInfo.GeoLevel3.Value).FirstOrDefault();
                }
            }

            CustomerData.DNI.Value = Document;

            // Set only after every step succeeded; if an earlier step throws, the next call runs
            // the whole setup again.
            InitEdit = true;
        }

        /// <summary>
        /// Copies the stored profile into the form. It reads
        /// CompleteCustomerProfile.Instance.Profile.PersonalInfo without null checks, so both must
        /// exist.
        /// </summary>
        public void FieldDefaultValue() 
        {
            CustomerTerminal profile = CompleteCustomerProfile.Instance.Profile;
            CustomerData.Name.Value = profile.PersonalInfo.Name;
            CustomerData.Lastname.Value = profile.PersonalInfo.Surname;
            CustomerData.DateOfBirth.Value = profile.PersonalInfo.Birthdate;
            CustomerData.Address.Value = profile.PersonalInfo.Address;
            string real_number = "";
            if (profile.PersonalInfo.MobileContactData != null)
            {
                // Only digits are kept, then as many leading characters as the country code has
                // are dropped, by length only and without comparing them to the code. With a
                // two-character code, "+52 55 1234 5678" becomes "525512345678" and then
                // "5512345678". A number shorter than the code is kept whole.
                real_number = new string(profile.PersonalInfo.MobileContactData.ToCharArray().Where(char.IsDigit).ToArray());
                CustomerData.MobileNumber.Value = real_number.Length >= CountryInfo.Instance.CountryCode().Length ? real_number.Substring(CountryInfo.Instance.CountryCode().Length) : real_number;
            }
            CustomerData.ZipCode.Value = profile.PersonalInfo.Zip;
            CustomerData.Gender.Value = profile.PersonalInfo.Gender;
            CustomerData.Email.Value = profile.PersonalInfo.MailContactData;
            // The privacy flags are read with .Value, so each must be non-null or
            // InvalidOperationException is thrown. The terms field takes the statistics flag.
            CustomerData.TermsAndContitions.Value = profile.PersonalInfo.Privacy.UsedForStatistics.Value;
            CustomerData.UseOfDataForPromotions.Value = profile.PersonalInfo.Privacy.UsedForPromotions.Value;
            CustomerData.UseOfDataToBeShared.Value = profile.PersonalInfo.Privacy.UsedByOthers.Value;

            // For each dynamic field, looks up the stored value with the same id and selects the
            // option whose selected id, as a string, equals it. For example, a stored "3" selects
            // the option with id 3. With no stored value or no matching option, the field is made
            // editable. Matched fields keep their read-only setting.
            for (int i = 0; i < CustomerData.DynamicFields.Count; i++)
            {
                PersonalInfoDynamicField dynamic = profile.PersonalInfo.DynamicFieldList.Find(it => it.Id == CustomerData.DynamicFields[i].Id);
                if (dynamic != null && CustomerData.DynamicFields[i].Options.Any(it => it.GetSelectedId().ToString() == dynamic.Value))
                {
                    CustomerData.DynamicFields[i].Value = CustomerData.DynamicFields[i].Options.Where(it => it.GetSelectedId().ToString() == dynamic.Value).First();
                } 
                else
                {
                    CustomerData.DynamicFields[i].IsReadOnly = false;
                }
            }
        }

        public ObservableCollection<GeoLevel> States { get; set; } = new ObservableCollection<GeoLevel>();
        public ObservableCollection<GeoLevel> Delegations { get; set; } = new ObservableCollection<GeoLevel>();
        public ObservableCollection<GeoLevel> Colonies { get; set; } = new ObservableCollection<GeoLevel>();

        bool _isFocused;
        public bool IsFocused
        {
            get { return _isFocused; }
            set
            {
                _isFocused = value;
                OnPropertyChanged("IsFocused");
            }
        }

        /// <summary>
        /// Clears InitEdit so the next SearchResources call reloads the form.
        /// </summary>
        public async Task Return()
        {
            InitEdit = false;
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Validation runs before the Block check, so a busy state still shows validation toasts.
        /// TypeRegister values other than FIRST_LOGIN and NEW save nothing.
        /// </summary>
        public async Task SaveData()
        {
            if (!Validate())
                return;
            if (Block) return;
            Block = true;
            if (TypeRegister == TypeRegister.FIRST_LOGIN)
                await SaveDataFirstLogin();
            if (TypeRegister == TypeRegister.NEW)
                await SaveDataNew();
            Block = false;
        }

        /// <summary>
        /// Returns at the first failure with its own toast. Passwords are compared by plain string
        /// equality, and only after every mandatory field is valid.
        /// </summary>
        public bool Validate()
        {
            bool valid = CustomerData.Validate();
            if (!valid)
            {
                ShowToastModal(AppResources.Register, AppResources.AllMandatory, ToastModal.Type.WARNING);
                return valid;
            }
            if (CustomerData.Password.Value != CustomerData.ConfirmPassword.Value)
            {
                ShowToastModal(AppResources.Register, AppResources.InvalidConfirmPassword, ToastModal.Type.WARNING);
                valid = false;
            }
            return valid;
        }
        public async Task SaveDataFirstLogin()
        {
            // The mobile number is sent as the country code followed by its digits only, so "55
            // 1234-5678" becomes code + "5512345678". A missing mobile entry or value sends null.
            GenVerifyCodeByCustomerRQ request = new GenVerifyCodeByCustomerRQ() 
            {
                SessionID = await TokenResource.Instance.BackOffice(),
                CustomerID = CompleteCustomerProfile.Instance.Profile.Id,
                Email = CustomerData.Email.Value,
                Mobile = CustomerData.MobileNumber?.Value != null ? CountryInfo.Instance.CountryCode() + new string(CustomerData.MobileNumber.Value.ToCharArray().Where(char.IsDigit).ToArray()) : null
            };
            GenVerifyCodeByCustomerRP response = await request.Send();
            // On any answer other than CORRECT, the server's message is shown and the user stays
            // on the form.
            if (response.AnswerCode != ClientCode.CORRECT)
            {
                ShowToastModal(AppResources.Register, response.Message, ToastModal.Type.WARNING);
                return;
            }
            // On Android, the SMS retriever starts with this view model before the code page
            // opens.
            if (Device.RuntimePlatform == "Android")
            {
                DependencyService.Get<IPhoneService>().StartSMSRetriever(this);
            }
            VerifyCodePage page = new VerifyCodePage(TypeRegister.FIRST_LOGIN);
            // The same CustomerData instance is handed over, so the code page sees everything
            // entered here.
            page.ViewModel.CustomerData = CustomerData;
            InitEdit = false;
            await Navigation.PushAsync(page, true);
        }
        /// <summary>
        /// Unlike SaveDataFirstLogin, it reads MobileNumber.Value without a null check on the
        /// entry, so MobileNumber must exist. Any platform other than iOS is reported as Android.
        /// </summary>
        public async Task SaveDataNew()
        {
            VerifyEmailRQ request = new VerifyEmailRQ() 
            {
                Session = await TokenResource.Instance.CustomerArea(),
                CampaignID = Configuration.Configuration.Instance.CustomerCampaignID,
                DeviceType = Device.RuntimePlatform == "iOS" ? Rallanix.WSClient.Model.Enum.DeviceType.iOS : Rallanix.WSClient.Model.Enum.DeviceType.Android,
                Mobile = CustomerData.MobileNumber.Value != null ? CountryInfo.Instance.CountryCode() + new string(CustomerData.MobileNumber.Value.ToCharArray().Where(char.IsDigit).ToArray()) : null
            };
            Rallanix.WSClient.CustomerArea.Response.VerifyEmailRP response = await request.Send();
            if (response.AnswerCode != ClientCode.CORRECT)
            {
                ShowToastModal(AppResources.Register, response.Message, ToastModal.Type.WARNING);
                return;
            }
            if (Device.RuntimePlatform == "Android")
            {
                DependencyService.Get<IPhoneService>().StartSMSRetriever(this);
            }
            InitEdit = false;
            VerifyCodePage page = new VerifyCodePage(TypeRegister.NEW);
            page.ViewModel.CustomerData = CustomerData;
            await Navigation.PushAsync(page, true);
        }

        /// <summary>
        /// Returns at once when no state is selected. Block is set while the second-level list for
        /// the chosen state loads.
        /// </summary>
        public async Task ChangeState()
        {
            if (CustomerData.State.Value == null) return;

            await Task.Delay(100);
            Block = true;
            List<GeoLevel> delegations = await GeoLevelsResources.Instance.GeoLevels2(CustomerData.State.Value.GetSelectedId(), GeoLevelID.MUNICIPIO);
            Delegations.Clear();
            foreach (GeoLevel state in delegations)
            {
                Delegations.Add(state);
            }
            // Clears the delegation so one belonging to the previous state is not kept.
            CustomerData.Delegation.Value = null;

            ShowRequiredState = Delegations.Count == 0;

            Block = false;
        }

        /// <summary>
        /// "terms" opens the terms URL; any other value, null included, opens the privacy URL.
        /// Block blocks a second open while the browser launches.
        /// </summary>
        async Task OpenURL(string uri)
        {
            if (Block) return;
            Block = true;
            string url = uri == "terms" ? Configuration.Configuration.Instance.TermsURL : Configuration.Configuration.Instance.PrivacyURL;
            await Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
            Block = false;
        }
    }
}
