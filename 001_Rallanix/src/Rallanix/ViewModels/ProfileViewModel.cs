/*
 * Backs the profile edit screen. Init loads the customer from the server once and copies its
 * fields into entry objects. It fills the state, delegation and colony pickers as a three-level
 * chain and matches stored dynamic-field answers to their options. Picker change handlers are
 * attached only after the saved selections are restored, so restoring them does not trigger
 * cascading resets. Save validates every entry, writes the values back onto the loaded Customer
 * and sends a modify request. On success it refreshes the cached profile, clears InitEdit so the
 * next Init reloads, and moves to the success page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Rallanix.Common;
using Rallanix.Common.Converters;
using Rallanix.Configuration;
using Rallanix.DynamicResources;
using Rallanix.Model.Profile;
using Rallanix.Model.UserRegistration;
using Rallanix.Resx;
using Rallanix.Session;
using Rallanix.Views.Template;
using bravovan.CustomerArea.Request;
using bravovan.CustomerArea.Response;
using Rallanix.WSClient.Model;
using Rallanix.WSClient.Model.Enum;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    public class ProfileViewModel:BaseViewModel
    {
        /// <summary>
        /// Option lists bound to the three pickers; each is refilled in place with Clear and Add,
        /// so the same collection instance stays bound.
        /// </summary>
        public ObservableCollection<GeoLevel> States { get; set; } = new ObservableCollection<GeoLevel>();
        public ObservableCollection<GeoLevel> Delegations { get; set; } = new ObservableCollection<GeoLevel>();
        public ObservableCollection<GeoLevel> Colonies { get; set; } = new ObservableCollection<GeoLevel>();
        /// <summary>
        /// Set by Init from the server response; Save changes and resends this same object, so Save
        /// depends on Init having succeeded first.
        /// </summary>
        public bravovan.Model.Customer Customer { get; set; }
        private string _name { get; set; }
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }
        private string _birthDate;
        public string BirthDate {
            get => _birthDate;
            set
            {
                _birthDate = value;
                OnPropertyChanged(nameof(BirthDate));
            }
        }
        private bool _showPlayableId;
        /// <summary>
        /// Set by Init to true only when the loaded identity card is non-null and not blank.
        /// </summary>
        public bool ShowPayableId
        {
            get => _showPlayableId;
            set
            {
                _showPlayableId = value;
                OnPropertyChanged(nameof(ShowPayableId));
            }
        }
        public DocumentEntry PayableId { get; set; }
        public List<BasicEntry> FormFields { get; set; }
        public BasicEntry Address { get; set; }
        public ZipCodeEntry ZipCode { get; set; }
        public PickerEntry State { get; set; }
        public PickerEntry Delegation { get; set; }
        public PickerEntry Colony { get; set; }
        public BasicEntry IntNumber { get; set; }
        public BasicEntry ExtNumber { get; set; }
        public EmailEntry Email { get; set; }
        public PhoneEntry MobileNumber { get; set; }
        public RadioEntry Gender { get; set; }
        public BasicEntry Notes { get; set; }
        public bool ShowCountry { get; set; } = true;

        public BirthDateEntry BirthDateEntry { get; set; }
        private string country;
        public string CountryLabel
        {
            get => country;
            set
            {
                country = value;
                OnPropertyChanged(nameof(CountryLabel));
            }
        }
        public Model.Entry.BooleanEntry TermsAndContitions { get; set; }
        public Model.Entry.BooleanEntry UseOfDataForPromotions { get; set; }
        public Model.Entry.BooleanEntry UseOfDataToBeShared { get; set; }
        public List<DynamicEntry> DynamicFields { get; set; } = new List<DynamicEntry>();
        private bool _showRequriedState = true;
        /// <summary>
        /// Recomputed by ChangeState: true while the selected state has no delegations.
        /// </summary>
        public bool ShowRequiredState {
            get=> _showRequriedState;
            set
            {
                _showRequriedState = value;
                OnPropertyChanged("ShowRequiredState");
            }
        }
        private bool _showRequriedDelegation = true;
        /// <summary>
        /// Recomputed by ChangeColonies: true while the selected delegation has no colonies.
        /// </summary>
        public bool ShowRequiredDelegation
        {
            get => _showRequriedDelegation;
            set
            {
                _showRequriedDelegation = value;
                OnPropertyChanged("ShowRequiredDelegation");
            }
        }

        public ICommand SaveCommand { get; }
        public ICommand GoToCommand { get; }

        /// <summary>
        /// Set when Init completes and cleared after a successful Save; while it is true, Init
        /// returns at once, so repeated calls keep the user's unsaved edits instead of reloading.
        /// </summary>
        public bool InitEdit = false;

        public ProfileViewModel()
        {
            SaveCommand = new Command(async () => await Save());
            GoToCommand = new Command<string>(async (v) => await Show(v));
            PayableId = new DocumentEntry(false, false, false)
            {
                Label = AppResources.DocumentLabel,
                Type = Model.Entry.DocumentEntry.DocumentType.NICARAGUA_DOCUMENT
            };
            // Address, zip and gender start from the cached CustomerProfile; Init later overwrites
            // address and zip with the server customer's values.
            Address = new BasicEntry(true, false, true)
            {
                Label = AppResources.Address, Value = CustomerProfile.Instance.Address
            };
            ZipCode = new ZipCodeEntry(true, false, true)
            {
                Label = AppResources.ZipCode, Value = CustomerProfile.Instance.Zip
            };
            Notes = new BasicEntry(true, false, false)
            {
                Label = AppResources.SaleNotes
            };
            State = new PickerEntry(true, false, true)
            {
                Label = AppResources.State
            };
            Delegation = new PickerEntry(true, false, true)
            {
                Label = AppResources.Delegation
            };
            Colony = new PickerEntry(false, false, false)
            {
                Label = AppResources.Suburb
            };
            Gender = new RadioEntry(true, false, true)
            {
                Label = AppResources.Gender,
                Options = new List<Model.Entry.RadioEntry.RadioOption>()
                {
                    new Model.Entry.RadioEntry.RadioOption(){Label=AppResources.GenderFemale,Value="F"},
                    new Model.Entry.RadioEntry.RadioOption(){Label=AppResources.GenderMale,Value="M"}
                },
                Value = CustomerProfile.Instance.Gender
            };
            // Starts at the current date; Init shows the customer's stored birth date through the
            // BirthDate string rather than through this entry.
            BirthDateEntry = new BirthDateEntry(true, false, true)
            {
                Label = AppResources.DateOfBirth,
                Value = DateTime.Now
            };
            MobileNumber = new PhoneEntry(true, false, true)
            {
                Label = AppResources.MobileNumber
            };
            Email = new EmailEntry(true, false, true)
            {
                Label = AppResources.Email
            };
            // Has no label; Save uses its value as the fallback for any privacy flag whose own
            // entry is not shown.
            TermsAndContitions = new Model.Entry.BooleanEntry()
            {
                Required = true
            };
            UseOfDataForPromotions = new Model.Entry.BooleanEntry()
            {
                Required = true,
                Label = AppResources.AcceptPromotions
            };
            UseOfDataToBeShared = new Model.Entry.BooleanEntry()
            {
                Required = true,
                Label = AppResources.AcceptShare
            };

            Name = CustomerProfile.Instance.Name;
        }

        public async Task Init()
        {
            if (InitEdit) return;
            GetCustomerRQ request = new GetCustomerRQ();
            request.Session = await TokenResource.Instance.CustomerArea();
            GetCustomerRP response = await request.Send();
            // On a failed answer Init returns without setting InitEdit, so the next call tries
            // again.
            if (response.AnswerCode != ClientCode.CORRECT)
            {
                return;
            }
            Customer = response.Customer;
            // A missing or DateTime.MinValue birth date shows as empty text rather than a
            // formatted minimum date.
            BirthDate = Customer.Birthdate.HasValue && Customer.Birthdate.Value != DateTime.MinValue ? Utilities.DateFormat(Customer.Birthdate.Value) : "";
            PayableId.Label = AppResources.EditPayable;
            PayableId.Value = Customer.IdentityCard;
            ShowPayableId = Customer.IdentityCard != null &&  Customer.IdentityCard.Trim() != "";
            CountryLabel = AppResources.CountryName;
            Address.Value = Customer.Address?.Trim();
            ZipCode.Value = Customer.Zip?.Trim();
            Notes.Value = Customer.Notes?.Trim();
            
            // Keeps only the digits of the cached number, then drops as many leading characters as
            // the country code has; e.g. with a two-character code, digits 50512345678 become
            // 512345678. A number no longer than the code leaves MobileNumber unset.
            string mobileNumber = "";
            if (CustomerProfile.Instance.MobileNumber != null)
                mobileNumber = string.Join("", CustomerProfile.Instance.MobileNumber.ToCharArray().Where(char.IsDigit));
            if (mobileNumber.Length > CountryInfo.Instance.CountryCode().Length)
                MobileNumber.Value = mobileNumber.Substring(CountryInfo.Instance.CountryCode().Length);
            Email.Value = CustomerProfile.Instance.Email;
            
            TermsAndContitions.Value = CustomerProfile.Instance.AcceptTerms;
            UseOfDataForPromotions.Value = CustomerProfile.Instance.AcceptPromotions;
            UseOfDataToBeShared.Value = CustomerProfile.Instance.AcceptShareOthers;

            var states = await GeoLevelsResources.Instance.GeoLevels1();
            // Handlers are removed so that setting State.Value and Delegation.Value below does not
            // fire ChangeState or ChangeColonies and reset the lower levels; they are attached
            // again after the restore.
            State.RemoveAllEvents();
            Delegation.RemoveAllEvents();
            States.Clear();
            foreach (var state in states)
            {
                States.Add(state);
            }
            // A level is restored only if its stored id is non-zero and present in the list just
            // loaded; its children are then loaded with the reset flag false.
            if (Customer.GeoLevel1.GetValueOrDefault() != 0 && States.Any(it=>it.Id == Customer.GeoLevel1.Value))
            {
                State.Value = States.Where(it => it.Id == Customer.GeoLevel1.Value).First();
                await ChangeState(false);
            }
            // Relies on Delegations having been filled by the ChangeState call above.
            if (Customer.GeoLevel2.GetValueOrDefault() != 0 && Delegations.Any(it => it.Id == Customer.GeoLevel2.Value))
            {
                Delegation.Value = Delegations.Where(it => it.Id == Customer.GeoLevel2.Value).First();
                await ChangeColonies(false);
            }
            if (Customer.GeoLevel3.GetValueOrDefault() != 0 && Colonies.Any(it => it.Id == Customer.GeoLevel3.Value))
            {
                Colony.Value = Colonies.Where(it => it.Id == Customer.GeoLevel3.Value).First();
            }

            // From here on a user pick cascades: a new state reloads delegations, and a new
            // delegation reloads colonies.
            Delegation.ElementChanged += async (sender, e) => await ChangeColonies();
            State.ElementChanged += async (sender, e) => await ChangeState();

            // Dynamic fields are handled only when the customer's category string equals the
            // configured final-user category.
            if (Customer.Category == Configuration.Configuration.Instance.FinalUserCategory.ToString())
            {
                // Fetches the field definitions only when the cached list is null or empty.
                if (CustomerDataResource.Instance.CustomerData?.DynamicFields == null || CustomerDataResource.Instance.CustomerData.DynamicFields.Count == 0)
                    await CustomerDataResource.Instance.DynamicFields(false);
                DynamicFields.Clear();
                DynamicFields.AddRange(CustomerDataResource.Instance.CustomerData.DynamicFields);

                for (int i = 0; i < DynamicFields.Count; i++)
                {
                    // A field is prefilled when the stored answer equals one option's
                    // GetSelectedId() as text (e.g. Value "3" picks the option with id 3);
                    // otherwise the field is made editable.
                    var dynamic = Customer.DynamicFields.Find(it => it.Id == DynamicFields[i].Id);
                    if (dynamic != null && DynamicFields[i].Options.Any(it=> it.GetSelectedId().ToString() == dynamic.Value))
                        DynamicFields[i].Value = DynamicFields[i].Options.Where(it => it.GetSelectedId().ToString() == dynamic.Value).First();
                    else
                        DynamicFields[i].IsReadOnly = false;
                }
            }
            InitEdit = true;
        }

        private async Task Show(string info)
        {
            await Shell.Current.GoToAsync(info);
        }

        private async Task Save()
        {
            // Each entry's Validate has already shown its own error; this adds one generic
            // all-mandatory toast.
            if (!Validate())
            {
                ShowToastModal(AppResources.EditProfile, AppResources.AllMandatory, ToastModal.Type.WARNING);
                return;
            }

            // Block rejects a second Save while one is running; ChangeState also sets it during a
            // delegation load, so Save is ignored then too.
            if (Block) return;
            Block = true;

            Customer.Address = Address.Value;
            Customer.Zip = ZipCode.Value;

            // Prefixes the country code to the digits only, e.g. "12 34" becomes the code followed
            // by 1234; a null value leaves the previous contact data as it was.
            if (MobileNumber.Value != null)
            {
                string mobile = string.Join("", MobileNumber.Value.ToCharArray().Where(char.IsDigit));
                Customer.MobileContactData = CountryInfo.Instance.CountryCode() + mobile;
            }
            
            Customer.MailContactData = Email.Value;
            Customer.Gender = Gender.Value;
            
            // Unselected pickers write null ids.
            Customer.GeoLevel1 = State.Value?.GetSelectedId();
            Customer.GeoLevel2 = Delegation.Value?.GetSelectedId();
            Customer.GeoLevel3 = Colony.Value?.GetSelectedId();
            
            // Each privacy flag takes its own entry's value when that entry is shown, otherwise
            // the terms value; statistics follows the share-with-others entry.
            Customer.Privacy.UsedByOthers = UseOfDataToBeShared.Show?UseOfDataToBeShared.Value: TermsAndContitions.Value;
            Customer.Privacy.UsedForPromotions = UseOfDataForPromotions.Show ? UseOfDataForPromotions.Value : TermsAndContitions.Value;
            Customer.Privacy.UsedForStatistics = UseOfDataToBeShared.Show ? UseOfDataToBeShared.Value : TermsAndContitions.Value;


            Customer.Notes = Notes.Value;

            // Sends only the dynamic fields that have a chosen value, each converted to its
            // request form.
            Customer.DynamicFields = DynamicFields.FindAll(it => it.Value != null).ConvertAll(Converters.FormToRequestDynamicField);


            ModifyCustomerRQ request = new ModifyCustomerRQ();
            request.Session = await TokenResource.Instance.CustomerArea();
            request.Customer = Customer;
            ModifyCustomerRP response = await request.Send();
            if (response.AnswerCode != ClientCode.CORRECT)
            {
                ShowToastModal(AppResources.EditProfile, response.Message, ToastModal.Type.WARNING);
                Block = false;
                return;
            }
            // Updates the cached profile from the customer the server returned.
            CustomerProfile.Instance.SetInfoFromCustomer(response.Customer);
            InitEdit = false;
            await Shell.Current.GoToAsync($"//home/success?type={SuccessViewModel.Type.UPDATE_PROFILE}");
            Block = false;
        }

        public bool Validate()
        {
            var allValid = true;
            allValid &= Address.Validate();
            allValid &= ZipCode.Validate();
            allValid &= State.Validate();
            allValid &= Delegation.Validate();
            allValid &= Colony.Validate();
            allValid &= PayableId.Validate();
            allValid &= MobileNumber.Validate();
            allValid &= Email.Validate();
            allValid &= Gender.Validate();
            foreach (var item in DynamicFields)
            {
                allValid &= item.Validate();
            }
            allValid &= TermsAndContitions.Validate();
            allValid &= UseOfDataForPromotions.Validate();
            allValid &= UseOfDataToBeShared.Validate();
            return allValid;
        }

        /// <summary>
        /// Loads the colonies for the selected delegation. A user change (updateColony true) clears
        /// the colony choice, while Init passes false so the stored colony can be restored
        /// afterwards. ShowRequiredDelegation becomes true when no colonies come back.
        /// </summary>
        public async Task ChangeColonies(bool updateColony = true)
        {
            if (Delegation.Value == null) return;
            var colonies = await GeoLevelsResources.Instance.GeoLevels2(Delegation.Value.GetSelectedId(), GeoLevelID.COLONIA);
            
            Colonies.Clear();
            foreach (var state in colonies)
            {
                Colonies.Add(state);
            }
            if (updateColony)
                Colony.Value = null;
            ShowRequiredDelegation = Colonies.Count == 0;
        }

        /// <summary>
        /// Loads the delegations for the selected state, holding Block true during the load. The
        /// old list is cleared only when updateDelegation is true; with false the new items are
        /// appended.
        /// </summary>
        public async Task ChangeState(bool updateDelegation = true)
        {
            if (State.Value == null) return;
            await Task.Delay(100);
            Block = true;
            var delegations = await GeoLevelsResources.Instance.GeoLevels2(State.Value.GetSelectedId(), GeoLevelID.MUNICIPIO);
            if (updateDelegation)
                Delegations.Clear();
            foreach (var state in delegations)
            {
                Delegations.Add(state);
            }
            // The delegation choice is reset whichever flag is passed; Init sets it again
            // afterwards.
            Delegation.Value = null;
            ShowRequiredState = Delegations.Count == 0;
            Block = false;
        }
    }
}
