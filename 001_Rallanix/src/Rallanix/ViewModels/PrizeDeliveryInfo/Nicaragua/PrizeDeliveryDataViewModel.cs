/*
 * Collects where an exchanged prize should be delivered and submits the exchange for every item in
 * the cart. ShowAddress picks one of two modes: when true the user types a department,
 * municipality, street and phone; when false the user picks a hardware-store branch from the shop
 * list. Init loads departments and branches, and selecting a department reloads the municipality
 * picker through ChangeState. Save validates the active mode's fields, builds the shipping
 * information and sends the request. On success it clears the cart, refreshes the profile and
 * status view models, and shows a success page.
 */
using Rallanix.DynamicResources;
using Rallanix.Extensions;
using Rallanix.Model.Entry;
using Rallanix.Model.PrizeCatalog;
using Rallanix.Model.Profile;
using Rallanix.Model.Ticket;
using Rallanix.Resx;
using Rallanix.Session;
using Rallanix.Views;
using Rallanix.Views.Template;
using Rallanix.WSClient.CustomerArea.Request;
using Rallanix.WSClient.CustomerArea.Response;
using Rallanix.WSClient.Model;
using Rallanix.WSClient.Model.Enum;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using bravovan.CustomerArea.Request;
using bravovan.CustomerArea.Response;

namespace Rallanix.ViewModels.PrizeDeliveryInfo.Nicaragua
{
    public class PrizeDeliveryDataViewModel : BaseViewModel
    {
        /// <summary>
        /// Selects the delivery mode read by Validate, ShippingInfo and Save: true means a typed
        /// address, false means a chosen branch.
        /// </summary>
        private bool _showAddress;
        public bool ShowAddress
        {
            get => _showAddress;
            set
            {
                _showAddress = value;
                OnPropertyChanged("ShowAddress");
            }
        }
        public PhoneEntry MobileNumber { get; set; }
        public RadioEntry DeliveryOption { get; set; }
        public PickerEntry State { get; set; }
        public PickerEntry City { get; set; }
        public BaseEntry Street { get; set; }
        public PhoneEntry Phone { get; set; }
        public PickerEntry Branch { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand CancelCommand { get; set; }


        public PrizeDeliveryDataViewModel()
        {
            SaveCommand = new Command(async () => await Save());
            CancelCommand = new Command(async () => await Cancel());

            // The radio reports its choice as the strings "1" or "2", and "2" is preselected.
            DeliveryOption = new RadioEntry
            {
                Required = false,
                Options = new List<RadioEntry.RadioOption>
                {
                    new RadioEntry.RadioOption()
                    {
                        Label = "Enviar premio a ferretería",
                        Value = "1"
                    },
                    new RadioEntry.RadioOption()
                    {
                        Label = "Indicar dirección de envío",
                        Value = "2"
                    }
                },
                Value = "2"
            };
            ShowAddress = false;

            MobileNumber = new PhoneEntry { Label = "Celular" };
            State = new PickerEntry { Label = "Departamento" };
            City = new PickerEntry { Label = "Ciudad/Municipio" };
            Street = new BaseEntry { Label = "Dirección exacta" };
            Phone = new PhoneEntry { Label = "Teléfono" };
            Branch = new PickerEntry { Label = "Selecciona la ferretería" };
        }

        public async Task Init(bool state = true)
        {
            // Block stays raised for the whole load, so guarded commands such as Save are ignored
            // meanwhile. Passing false skips the department setup and only refreshes the branch
            // list.
            Block = true;
            await Task.Delay(150);
            if(state) await GetStates();            
            await SearchBranches();
            Block = false;
        }

        public async Task Save()
        {
            if (!Validate()) return;

            if (Block) return;
            Block = true;

            var request = new ExchangePrizesRQ
            {
                Session = await TokenResource.Instance.CustomerArea(),
                ShippingInformation = await ShippingInfo()
            };

            // Every cart line is tagged with the selected branch id; address mode sends none.
            foreach (var prize in Cart.Current.Items)
            {
                // PointUse is the line total: for example, a 500-point prize with quantity 3
                // yields 1500.
                var exPrize = new ExchangeablePrize
                {
                    PrizeId = prize.Prize.Id,
                    prizeCode = prize.Prize.Code,
                    Quantity = prize.Quantity,
                    PointUse = prize.Prize.Points * prize.Quantity,
                    CatalogId = prize.Prize.CatalogId,
                    ShopId = ShowAddress ? (long?)null : Branch.Value.GetSelectedId()
                };
                request.ExchangeablePrizes.Add(exPrize);
            }

            var response = await request.Send();

            if (response.AnswerCode != ClientCode.CORRECT)
            {
                Block = false;
                ShowToastModal(AppResources.ExchangePrize, response.Message, ToastModal.Type.ERROR);
                return;
            }

            // After a successful exchange, both the in-memory cart and the persisted cart info for
            // the current username are cleared. The profile is then fetched again and copied in
            // only on a CORRECT answer; any other answer is ignored.
            Cart.Current.CleanCart();

            Model.Persistence.CartInfo.CleanInfo(CustomerProfile.Instance.Username);

            var requestProfile = new GetCustomerRQ
            {
                Session = await TokenResource.Instance.CustomerArea()
            };
            var responseProfile = await requestProfile.Send();
            if (responseProfile.AnswerCode == ClientCode.CORRECT)
            {
                CustomerProfile.Instance.SetInfoFromCustomer(responseProfile.Customer);
            }

            PrizeStatusViewModel.ReInitStatus();
            TransactionViewModel.ReInitStatus();

            var successPage = new SuccessPage();
            successPage.Type = SuccessViewModel.Type.PRIZE.ToString();
            await Shell.Current.Navigation.PushModalAsync(successPage);
            Block = false;
        }

        public async Task Cancel()
        {
            await Shell.Current.Navigation.PopAsync();
        }

        public async Task GetStates()
        {
            // A new ElementChanged handler is attached on every call, before any early return, so
            // each later department change reloads the municipalities. If a department is already
            // set but no municipalities are loaded, they are loaded now. Departments are fetched
            // only while the picker has no options.
            State.ElementChanged += async (e, a) => await ChangeState();
            if (State.Value != null && City.Options.Count == 0) await ChangeState();
            if (State.Options.Count > 0) return;

            var delegations = await GeoLevelsResources.Instance.GeoLevels1();
            State.Options.AddRange(delegations);
        }

        private async Task<ShippingInformation> ShippingInfo()
        {
            ShippingInformation info;
            // Address mode maps street, municipality and department descriptions to Address1,
            // Address2 and Address3. In both modes ContactTelephone is the country code resource
            // followed by the mobile number, and VisitHour holds the second phone entry.
            if (ShowAddress)
                info = new ShippingInformation
                {
                    Address1 = Street.Value ?? "",
                    Address2 = City.Value.PickerDescription ?? "",
                    Address3 = State.Value.PickerDescription ?? "",
                    ContactTelephone = AppResources.CountryCodePhoneRequest + MobileNumber.Value,
                    VisitHour = Phone.Value,
                };
            else
            {
                // The selected branch is found again in Branch.Options by id and cast to SHOP.
                // First throws if no option matches.
                var branch = (Model.Ticket.SHOP)Branch.Options.Where(it => it.GetSelectedId() == Branch.Value.GetSelectedId()).First();
                var state = await GeoLevelsResources.Instance.GeoLevels1();

                var stateName = state.Find(it => it.Id == branch.geo1);

                // A geo1 of 0 skips the municipality lookup and leaves city null, so Address2
                // falls back to an empty string. A department or municipality id that is not found
                // likewise yields an empty name.
                var city = branch.geo1 == 0 ? null : await GeoLevelsResources.Instance.GeoLevels2(branch.geo1, GeoLevelID.MUNICIPIO);

                var cityName = city?.Find(it => it.Id == branch.geo2);
                info = new ShippingInformation
                {
                    Address1 = branch.address ?? "",
                    Address2 = cityName?.Name ?? "",
                    Address3 = stateName?.Name ?? "",
                    ContactTelephone = AppResources.CountryCodePhoneRequest + MobileNumber.Value,
                    VisitHour = Phone.Value,
                    ContactName = branch.name,
                    Note = branch.name,
                };
            }
            return info;
        }

        public bool Validate()
        {
            bool validate = true;
            // Only the active mode's fields are checked, plus the mobile number in both modes. &=
            // keeps running every Validate call after a failure.
            if (ShowAddress)
            {
                validate &= State.Validate();
                validate &= City.Validate();
                validate &= Street.Validate();
                validate &= Phone.Validate();
            }
            else
            {
                validate &= Branch.Validate();
            }
            validate &= MobileNumber.Validate();
            return validate;
        }

        public async Task ChangeState()
        {
            // With no department selected nothing changes. Otherwise the chosen department's
            // municipalities replace City's options and the previous selection is cleared.
            // RequiredAnotherField is set when the department has no municipalities.
            if (State.Value == null) return;

            var delegations = await GeoLevelsResources.Instance.GeoLevels2(State.Value.GetSelectedId(), GeoLevelID.MUNICIPIO);

            City.Options.Clear();
            foreach (var state in delegations)
            {
                City.Options.Add(state);
            }
            City.Value = null;

            City.RequiredAnotherField = City.Options.Count == 0;
        }

        public async Task SearchBranches()
        {
            // Clearing first means repeated Init calls do not duplicate the branch list.
            Branch.Options.Clear();

            Branch.Options.AddRange(await Model.ShopsHolder.Instance.SearchShopsJSON());
        }
    }
}
