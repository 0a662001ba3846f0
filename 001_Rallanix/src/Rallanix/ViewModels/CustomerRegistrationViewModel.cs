/*
 * Runs the customer registration screen: SearchCustomerData first loads the enabled branches, then
 * takes the shared form from CustomerDataResource and fills the state list. It also hooks the
 * state and delegation pickers so that each choice reloads the next geographic level through
 * ChangeState and ChangeColonies. Save checks the form, builds a NewCardByCardRQ from its values
 * plus a card number made from the identity document, sends it and opens the success route. The
 * inherited Block flag marks work in progress, and Save will not start a second request while it
 * is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Rallanix.Common.Converters;
using Rallanix.Configuration;
using Rallanix.DynamicResources;
using Rallanix.Extensions;
using Rallanix.Model;
using Rallanix.Model.UserRegistration;
using Rallanix.Resx;
using Rallanix.Views.Template;
using Rallanix.WSClient.CustomerArea.Request;
using Rallanix.WSClient.CustomerArea.Response;
using Rallanix.WSClient.Model;
using Rallanix.WSClient.Model.Enum;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    public class CustomerRegistrationViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds only shops whose BehaviorFlags.IsEnabled is true; when exactly one is present,
        /// SearchCustomerData preselects it and makes the branch picker read-only.
        /// </summary>
        public RangeObservableCollection<Shop> Branches { get; set; } = new RangeObservableCollection<Shop>();
        /// <summary>
        /// SearchCustomerData fills this, ChangeState rebuilds Delegations and ChangeColonies
        /// rebuilds Colonies, and each list is cleared before it is refilled.
        /// </summary>
        public ObservableCollection<GeoLevel> States { get; set; } = new ObservableCollection<GeoLevel>();
        public ObservableCollection<GeoLevel> Delegations { get; set; } = new ObservableCollection<GeoLevel>();
        public ObservableCollection<GeoLevel> Colonies { get; set; } = new ObservableCollection<GeoLevel>();
        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand GoToCommand { get; }
        /// <summary>
        /// Public backing fields: assigning them directly skips change notification, so views bound
        /// to ShowRequiredState or ShowRequiredDelegation only update when the properties are used.
        /// </summary>
        public bool _showRequriedState = true;
        public bool _showRequriedDelegation = true;
        
        private bool _showShopsMessage = false;
        private bool _showRegisterView = true;
        private bool _ShowView = false;
        /// <summary>
        /// Private auto-property used as a backing store; the ShowCountry setter raises no
        /// PropertyChanged, so bound views do not see later changes.
        /// </summary>
        private  bool _showCountry { get; set; } = true;


        private CustomerData _customerData;
        private RadioEntry documentType;
        private string country;
        public CustomerData CustomerData
        {
            get => _customerData;
            set
            {
                _customerData = value;
                OnPropertyChanged("CustomerData");

            }
        }
        public bool ShowRequiredState
        {
            get => _showRequriedState;
            set
            {
                _showRequriedState = value;
                OnPropertyChanged("ShowRequiredState");
            }
        }

        public RadioEntry DocumentType
        {
            get => documentType;
            set
            {
                documentType = value;
                OnPropertyChanged("DocumentType");
            }
        }

        public bool ShowRequiredDelegation
        {
            get => _showRequriedDelegation;
            set
            {
                _showRequriedDelegation = value;
                OnPropertyChanged("ShowRequiredDelegation");
            }
        }


        public bool ShowShopsMessage
        {
            get => _showShopsMessage;
            set
            {
                _showShopsMessage = value;
                OnPropertyChanged("ShowShopsMessage");
            }
        }

        public bool ShowRegisterView
        {
            get => _showRegisterView;
            set
            {
                _showRegisterView = value;
                OnPropertyChanged("ShowRegisterView");
            }
        }
        public bool ShowView
        {
            get => _ShowView;
            set
            {
                _ShowView = value;
                OnPropertyChanged("ShowView");
            }
        }
        public bool ShowCountry
        {
            get => _showCountry;
            set => _showCountry=value;
        }
        public string Country
        {
            get => country;
            set
            {
                country = value;
                OnPropertyChanged("Country");

            }
        }

        public CustomerRegistrationViewModel()
        {
            this.SaveCommand = new Xamarin.Forms.Command(async () => await Save());
            this.CancelCommand = new Xamarin.Forms.Command(async () => await Cancel());
            this.GoToCommand = new Xamarin.Forms.Command<string>(async v => await Show(v));
        }

        
        /// <summary>
        /// Branches must load before the form, because the single-branch preselection below depends
        /// on Branches.Count.
        /// </summary>
        public async Task SearchCustomerData()
        {
            // Block is cleared on every return path, including when branch loading or field
            // loading fails.
            this.Block = true;
            // On branch failure only ShowView is cleared; ShowRegisterView keeps its value and
            // ShowShopsMessage was already set by SearchBranches.
            if(!await SearchBranches())
            {
                ShowView = false;
                this.Block = false;
                return;
            }
            // Field attributes for the final-user category are requested only when the cached form
            // has no Name field, so later visits reuse the cached form.
            if (CustomerDataResource.Instance.CustomerData?.Name == null) {
                await CustomerDataResource.Instance.SearchFieldsAttributes(Configuration.Configuration.Instance.FinalUserCategory, false);
            }

     
            CustomerData = CustomerDataResource.Instance.CustomerData;
            // Without the core fields or the dynamic field list, both the form and the register
            // view are hidden.
            if (CustomerData == null || CustomerData.Name == null || CustomerData.DynamicFields == null )
            {
                ShowView = false;
                ShowRegisterView = false;
                this.Block = false;
                return;
            }
            // Runs before the handlers are rewired; Save calls it on the same shared instance
            // again after a successful registration.
            CustomerData.CleanValues();
            if (CustomerData.Branch == null)
            {
                CustomerData.Branch = new PickerEntry(true, false, true) { Label = AppResources.Branch };
            }


            Country = AppResources.CountryName;
            // States are loaded and the handler is attached only when no state is selected;
            // RemoveAllEvents comes before += so that repeated visits do not stack handlers.
            if(CustomerData.State.Value == null)
            {
                List<GeoLevel> states = await GeoLevelsResources.Instance.GeoLevels1();
                this.States.Clear();
                foreach (GeoLevel state in states) this.States.Add(state);
                CustomerData.State.RemoveAllEvents();
                CustomerData.State.ElementChanged += async (object sender, EventArgs e) => await ChangeState();
            }
            if(CustomerData.Delegation.Value == null)
            {
                CustomerData.Delegation.RemoveAllEvents();
                CustomerData.Delegation.ElementChanged += async (object sender, EventArgs e) => await ChangeColonies();
            }
            if(Branches.Count == 1)
            {
                CustomerData.Branch.Value = Branches.First();
                CustomerData.Branch.IsReadOnly = true;

            }
            // An empty other-colony or references field is made optional, and nothing in this
            // class sets Required back to true.
            if (CustomerData.OtherColony.Value == null)
            {
                CustomerData.OtherColony.Required = false;
            }
            if (CustomerData.References.Value == null)
            {
                CustomerData.References.Required = false;
            }

          
            ShowView = true;
            this.Block = false;
        }
   

        /// <summary>
        /// Sends the request with the customer-area session token. A failed answer code or an empty
        /// shop list sets ShowShopsMessage and returns false. If every returned shop is disabled,
        /// it still returns true with no branches added.
        /// </summary>
        public async Task<bool> SearchBranches()
        {
            GetShopsBySellerDealerRQ request = new GetShopsBySellerDealerRQ() { Session = await TokenResource.Instance.CustomerArea() };
            GetShopsBySellerDealerRP response = await request.Send();
            if (response.AnswerCode != ClientCode.CORRECT)
            {
                ShowShopsMessage = true;
                return false;
            }
            if(response.Shops.Count == 0)
            {
                ShowShopsMessage = true;
                return false;
            }
            Branches.AddRange(response.Shops.Where(x => x.BehaviorFlags.IsEnabled));

            return true;
        }

        /// <summary>
        /// Validation runs before the Block check, so the warning toast can appear even while a
        /// request is in flight.
        /// </summary>
        private async Task Save()
        {

            if (!this.CustomerData.Validate())
            {
                ShowToastModal(AppResources.CustomerRegistration, AppResources.AllMandatory, Rallanix.Views.Template.ToastModal.Type.WARNING);
                return;
            }

            if (this.Block)
                return;

            this.Block = true;
            await Task.Delay(200);
            NewCardByCardRQ request;
            // The mobile number keeps only its digits behind the country code: "(55) 1234-5678"
            // becomes the code followed by "5512345678", and null becomes "". Only dynamic fields
            // with a value are sent. When an optional consent box is hidden, its value falls back
            // to the terms-and-conditions answer, but CanComunicaVerification falls back to false.
            request = new NewCardByCardRQ
            {
                Session = await TokenResource.Instance.CustomerArea(),
                Customer_PersonalInfo = new CustomerPersonalInfo
                {
                    Name = CustomerData.Name.Value,
                    Surname = CustomerData.Lastname.Value,
                    Address = CustomerData.Address.Value,
                    Country = Configuration.Configuration.Instance.CountryCode,
                    GeoLevel1 = CustomerData.State.Value?.GetSelectedId(),
                    GeoLevel2 = CustomerData.Delegation.Value?.GetSelectedId(),
                    GeoLevel3 = CustomerData.Colony.Value?.GetSelectedId(),
                    MobileContactData = ( CustomerData.MobileNumber.Value != null ? Common.CountryInfo.Instance.CountryCode()+string.Join("", CustomerData.MobileNumber.Value.ToCharArray().Where(Char.IsDigit)) : "")  ,
                    Birthdate = (CustomerData.DateOfBirth.Value == null ? (DateTime?)null : CustomerData.DateOfBirth.Value.Value),
                    Gender = CustomerData.Gender.Value,
                    MailContactData = CustomerData.Email.Value,
                    IdentityCard = CustomerData.DNI.CleanValue,
                    DynamicFieldList = CustomerData.DynamicFields.FindAll(it => it.Value !=
                    null).ConvertAll(Converters.FormToRequestDynamicField),
                    Zip = CustomerData.ZipCode.Value,
                    Privacy = new WSClient.Model.PersonalInfoPrivacy
                    {
                        UsedForStatistics = CustomerData.UseOfDataToBeShared.Show ? CustomerData.UseOfDataToBeShared.Value : CustomerData.TermsAndContitions.Value,
                        UsedForPromotions = CustomerData.UseOfDataForPromotions.Show ? CustomerData.UseOfDataForPromotions.Value : CustomerData.TermsAndContitions.Value,
                        UsedByOthers = CustomerData.UseOfDataToBeShared.Show ? CustomerData.UseOfDataToBeShared.Value : CustomerData.TermsAndContitions.Value,
                        CanComunicaVerification = CustomerData.UseOfDataForPromotions.Show ? CustomerData.UseOfDataForPromotions.Value : false,

                    }
                },
                Customer_Card = Card(),
                NodeId = CustomerData.Branch?.Value?.GetSelectedId()
            };

            NewCardByCardRP response = await request.Send();

            // On an error answer the form keeps its values, Block is released and the server's
            // message is shown.
            if (response.AnswerCode != ClientCode.CORRECT)
            {
                this.Block = false;
                ShowToastModal(AppResources.CustomerRegistration, response.Message, Rallanix.Views.Template.ToastModal.Type.ERROR);
                return;
            }   
            // Clears the shared form before navigating; Block is released only after GoToAsync
            // completes.
            CustomerDataResource.Instance.CustomerData.CleanValues();
            await Shell.Current.GoToAsync("//home/success?type=REGISTER");
            this.Block = false;
        }

        /// <summary>
        /// Handler for delegation changes: it exits early when the selection is cleared and
        /// otherwise loads the colonies for the chosen delegation id.
        /// </summary>
        public async Task ChangeColonies()
        {
            this.Block = true;
            if (CustomerData.Delegation.Value == null)
            {
                this.Block = false;
                return;
            }
            List<GeoLevel> colonies = await GeoLevelsResources.Instance.SearchGeoLevels(CustomerData.Delegation.Value.GetSelectedId(), GeoLevelID.COLONIA);
            this.Colonies.Clear();
            foreach (GeoLevel state in colonies)
                this.Colonies.Add(state);
            // Drops any colony chosen under the previous delegation so that a mismatched GeoLevel3
            // is not sent.
            CustomerData.Colony.Value = null;
            // The delegation is flagged when it has no colonies.
            ShowRequiredDelegation = this.Colonies.Count == 0;
            this.Block = false;

        }
        /// <summary>
        /// Handler for state changes: it loads the municipalities of the selected state and then
        /// clears the delegation choice so that it matches the new list.
        /// </summary>
        public async Task ChangeState()
        {
            this.Block = true;
            if(CustomerData.State.Value == null)
            {
                this.Block = false;
                return;
            }
            List<GeoLevel> delegations = await GeoLevelsResources.Instance.GeoLevels2(CustomerData.State.Value.GetSelectedId(),GeoLevelID.MUNICIPIO);
            this.Delegations.Clear();
            foreach (GeoLevel state in delegations)
                this.Delegations.Add(state);
            CustomerData.Delegation.Value = null;
            // The state is flagged when it has no municipalities.
            ShowRequiredState = this.Delegations.Count == 0;
            this.Block = false;
        }

        private async Task Cancel()
        {
            await Shell.Current.GoToAsync("//home");
        }


        private async Task Show(string info)
        {
            await Shell.Current.GoToAsync(info);
        }

        /// <summary>
        /// Appends the cleaned identity value, left-padded with '0' to 11 characters, to the
        /// configured prefix: "12345678" becomes prefix + "00012345678". PadLeft does not truncate,
        /// so longer values are kept whole.
        /// </summary>
        public string Card()
        {
             return Configuration.Configuration.Instance.CardPrefix+CustomerData.DNI.CleanValue.PadLeft(11, '0');
        }
    }
}
