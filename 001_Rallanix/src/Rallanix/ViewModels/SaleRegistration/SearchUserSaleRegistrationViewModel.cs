/*
 * Lets a sales terminal find the customer a sale is registered for. The screen alternates between
 * a search form and a radio list of matches through four flags that SwitchView flips together.
 * Each search method sends a terminal-session request and keeps only customers whose Status is 1.
 * It reports an error or an empty result with a toast; otherwise it fills the radio list through
 * FillRadio and switches to it. Send requires a selected customer, clears the next screen's shared
 * product list and navigates there with the chosen username.
 */
using Rallanix.DynamicResources;
using Rallanix.Extensions;
using Rallanix.Model.Entry;
using Rallanix.Model.SaleRegistration;
using Rallanix.Resx;
using Rallanix.Views.Template;
using Rallanix.WSClient.Model;
using Rallanix.WSClient.Terminal.Request;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using static Xamarin.Forms.InputView;

namespace Rallanix.ViewModels.SaleRegistration
{
    public class SearchUserSaleRegistrationViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing fields for the bindable properties below. Each setter raises OnPropertyChanged
        /// with its property's name so the view updates.
        /// </summary>
        public RadioEntry _userRadio;
        public bool _searchOption;
        public bool _selectUser;
        public bool _searchButton;
        public bool _sendButton;
        public RadioEntry UserRadio
        {
            get => _userRadio;
            set
            {
                _userRadio = value;
                OnPropertyChanged("UserRadio");
            }
        }
        public bool SearchOption
        {
            get => _searchOption;
            set
            {
                _searchOption = value;
                OnPropertyChanged("SearchOption");
            }
        }
        public bool SelectUser
        {
            get => _selectUser;
            set
            {
                _selectUser = value;
                OnPropertyChanged("SelectUser");
            }
        }
        public bool SearchButton
        {
            get => _searchButton;
            set
            {
                _searchButton = value;
                OnPropertyChanged("SearchButton");
            }
        }
        public bool SendButton
        {
            get => _sendButton;
            set
            {
                _sendButton = value;
                OnPropertyChanged("SendButton");
            }
        }
        /// <summary>
        /// Entries of the search form; ValidateForm walks all of them.
        /// </summary>
        public List<BaseEntry> Form { get; set; } = new List<BaseEntry>();
        private string _labelType;
        private string _labelValue;
        public string LabelType
        {
            get => _labelType;
            set
            {
                _labelType = value;
                OnPropertyChanged("LabelType");
            }
        }
        public string LabelValue
        {
            get => _labelValue;
            set
            {
                _labelValue = value;
                OnPropertyChanged("LabelValue");
            }
        }

        public ICommand SearchCommand { get; set; }
        public ICommand CancelCommand { get; }
        public ICommand SendCommand { get; }
        

        public SearchUserSaleRegistrationViewModel()
        {
            SearchOption = true;
            SelectUser = false;
            SearchButton = true;
            SendButton = false;
            SendCommand = new Command(async () => await Send());
            CancelCommand = new Command(() => Cancel());
        }
        
        /// <summary>
        /// Returns a new ModelNicaragua instance typed as this view model.
        /// </summary>
        public static SearchUserSaleRegistrationViewModel RegistrationByCountry() => new ModelNicaragua();
        public void FillRadio(List<WSClient.Model.CustomerTerminal> customerList)
        {
            // Each option shows name, card and point balance on three lines and uses the username
            // as its value, which Send later passes to the next page. A UserInfo record for the
            // same customer is appended to the static UserInfos list. This class only appends to
            // that list and never clears it, so entries from earlier searches remain.
            var userRadio = new RadioEntry
            {
                Label = AppResources.SaleSelectUser,
                Options = new List<RadioEntry.RadioOption>()
            };
            foreach (var customer in customerList)
            {
                userRadio.Options
                    .Add(new RadioEntry.RadioOption
                    {
                        Label = $"{AppResources.SaleName}: {customer.PersonalInfo.Name}\n" +
                        $"{AppResources.SaleIdCard}: {customer.Card}\n" +
                        $"{AppResources.SalePoints}: {customer.BalanceData.Balance_points}",
                        Value = customer.PersonalInfo.UserName
                    });

                var userInfo = new UserInfo
                {
                    Name = customer.PersonalInfo.Name,
                    Username = customer.PersonalInfo.UserName,
                    Document = customer.Card,
                    MobileNumber = customer.PersonalInfo.MobileContactData,
                    Email = customer.PersonalInfo.MailContactData,
                    Points = (int)customer.BalanceData.Balance_points,
                    Card = customer.Card
                };
                UserInfos.Add(userInfo);
            }
            UserRadio = userRadio;
        }

        /// <summary>
        /// Static, so it is shared by every instance of this view model and of any subclass.
        /// </summary>
        public static List<UserInfo> UserInfos { get; set; } = new List<UserInfo>();
        public void SwitchView()
        {
            // The four flags always change together. Search mode shows the form and search button;
            // selection mode shows the radio list and send button. Cancel simply flips back.
            if (SearchOption)
            {
                SearchOption = false;
                SelectUser = true;
                SearchButton = false;
                SendButton = true;
            }
            else
            {
                SearchOption = true;
                SelectUser = false;
                SearchButton = true;
                SendButton = false;
            }
        }
        public void Cancel()
        {
            SwitchView();
        }
        public bool ValidateForm()
        {
            bool validate = true;
            foreach (var entry in Form)
            {
                // The cast binds the call to DocumentEntry's own Validate, which differs from
                // entry.Validate() only if DocumentEntry hides rather than overrides the base
                // method. &= keeps validating every entry after a failure.
                if (entry is DocumentEntry)
                {
                    validate &= (entry as DocumentEntry).Validate();
                }
                else
                {
                    validate &= entry.Validate();
                }
            }
            return validate;
        }
        private async Task Send()
        {
            // Send expects UserRadio to have been filled by a successful search.
            if (!UserRadio.Validate())
            {
                ShowToastModal("Registro de venta", "Seleccione un cliente", Views.Template.ToastModal.Type.WARNING);
                return;
            }

            // The product list kept statically on RegistrationInfoViewModel is emptied before
            // navigating. The selected username travels in the route's query string, for example
            // sale_registration_info?username=user1.
            RegistrationInfoViewModel.StaticProducts.Clear();

            await Shell.Current.GoToAsync($"sale_registration_info?username={UserRadio.Value}");
        }
        public async Task SearchByIdentityCard(BaseEntry entry)
        {
            // Every search here uses the terminal session token rather than the customer-area one.
            var request = new SearchCustomerByIdentityCardRQ
            {
                SessionID = await TokenResource.Instance.Terminal(),
                IdentityCard = entry.Value
            };
            var response = await request.Send();
            if (response.AnswerCode != ClientCode.CORRECT)
            {
                ShowToastModal(AppResources.SaleRecord, response.Message, ToastModal.Type.ERROR);
                return;
            }
            // Unlike the other searches, this one also requires the customer's balance category to
            // equal the configured final-user category.
            var customerList = response.CustomerList.FindAll(it => it.Status == 1 && it.BalanceData.Category == Configuration.Configuration.Instance.FinalUserCategory);
            if(customerList.Count == 0)
            {
                ShowToastModal(AppResources.SaleRecord, AppResources.UserForSaleNotFound, ToastModal.Type.WARNING);
                return;
            }
            FillRadio(customerList);
            SwitchView();
        }
        public async Task SearchByCard(BaseEntry entry)
        {
            var request = new SearchCustomerByCardRQ
            {
                SessionID = await TokenResource.Instance.Terminal(),
                Card = entry.Value
            };
            var response = await request.Send();
            // This search also treats a response whose Success flag is false as an error, not only
            // a non-CORRECT answer code.
            if (!response.Success || response.AnswerCode != ClientCode.CORRECT)
            {
                ShowToastModal(AppResources.SaleRecord, response.Message, ToastModal.Type.ERROR);
                return;
            }
            var customerList = response.CustomerList.FindAll(it => it.Status == 1);
            if (customerList.Count == 0)
            {
                ShowToastModal(AppResources.SaleRecord, AppResources.UserForSaleNotFound, ToastModal.Type.WARNING);
                return;
            }
            FillRadio(customerList);
            SwitchView();
        }
        public async Task SearchByName(BaseEntry entry)
        {
            // The input is split on single spaces. "Ana Maria Lopez" sends Name "Ana" and Surname
            // "Maria" and ignores the rest, while a single word sends no surname. Consecutive
            // spaces produce empty parts, so "Ana  Maria" sends an empty surname.
            string[] name = entry.Value.Split(new char[] { ' ' });
            var request = new SearchCustomerByPersonalDataRQ
            {
                SessionID = await TokenResource.Instance.Terminal(),
                Name = name[0],
                Surname = name.Length >= 2 ? name[1] : null
            };
            var response = await request.Send();
            if (response.AnswerCode != ClientCode.CORRECT)
            {
                ShowToastModal(AppResources.SaleRecord, response.Message, ToastModal.Type.ERROR);
                return;
            }
            var customerList = response.CustomerList.FindAll(it => it.Status == 1);
            if (customerList.Count == 0)
            {
                ShowToastModal(AppResources.SaleRecord, AppResources.UserForSaleNotFound, ToastModal.Type.WARNING);
                return;
            }
            FillRadio(customerList);
            SwitchView();
        }
        public async Task SearchByPhone(BaseEntry entry)
        {
            // Only Cellphone is set, so the phone search reuses the name search's request type.
            var request = new SearchCustomerByPersonalDataRQ
            {
                SessionID = await TokenResource.Instance.Terminal(),
                Cellphone = entry.Value
            };
            var response = await request.Send();
            if (response.AnswerCode != ClientCode.CORRECT)
            {
                ShowToastModal(AppResources.SaleRecord, response.Message, ToastModal.Type.ERROR);
                return;
            }
            var customerList = response.CustomerList.FindAll(it => it.Status == 1);
            if (customerList.Count == 0)
            {
                ShowToastModal(AppResources.SaleRecord, AppResources.UserForSaleNotFound, ToastModal.Type.WARNING);
                return;
            }
            FillRadio(customerList);
            SwitchView();
        }
    }
}
