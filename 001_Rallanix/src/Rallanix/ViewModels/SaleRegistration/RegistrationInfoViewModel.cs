/*
 * Holds the state for the sale registration form of a customer picked earlier. The UsernameRequest
 * setter picks that customer from SearchUserSaleRegistrationViewModel.UserInfos. Init then loads
 * the shop picker once and rebuilds Products from the static StaticProducts list, which
 * SaleProductViewModel appends to and Delete removes from. Save validates every entry and sends an
 * offline sale request. It then refreshes the cached customer profile and navigates to the success
 * page with the points charged. Block keeps a save from starting while another is still running.
 */
using Rallanix.Common.Converters;
using Rallanix.DynamicResources;
using Rallanix.Extensions;
using Rallanix.Model;
using Rallanix.Model.Entry;
using Rallanix.Model.SaleRegistration;
using Rallanix.Resx;
using Rallanix.WSClient.BackOffice.Request;
using Rallanix.WSClient.BackOffice.Response;
using Rallanix.WSClient.CustomerArea.Request;
using Rallanix.WSClient.CustomerArea.Response;
using Rallanix.WSClient.Model;
using MonkeyCache.FileStore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Rallanix.ViewModels.SaleRegistration
{
    public class RegistrationInfoViewModel : BaseViewModel
    {
        #region ENTRIES
        /// <summary>
        /// Backing flag for ProductRequired, which Validate sets to true when the product list is
        /// empty.
        /// </summary>
        public bool _productRequired = false;
        #endregion

        #region MODEL

        public RangeObservableCollection<Shop> Branches { get; set; } = new RangeObservableCollection<Shop>();
        public UserInfo _userInfo;
        public double _total;
        public List<Product> _products = new List<Product>();
        public UserInfo UserInfo
        {
            get => _userInfo;
            set
            {
                _userInfo = value;

                OnPropertyChanged(nameof(UserInfo));
            }
        }

        public bool ProductRequired
        {
            get => _productRequired;
            set
            {
                _productRequired = value;
                OnPropertyChanged(nameof(ProductRequired));
            }
        }


        #endregion

        #region INIT



        private bool _showTimeEntry = true;

        public TimeEntry Hour { get; set; }

        public bool ShowTimeEntry
        {
            get => _showTimeEntry;
            set
            {
                _showTimeEntry = value;

                OnPropertyChanged(nameof(ShowTimeEntry));

            }

        }

        public DateEntry Date { get; set; }

        public BaseEntry TicketID { get; set; }

        public PickerEntry HardwareStore { get; set; }

        public BaseEntry Notes { get; set; }

        

        public DateTime MaxDate { get; set; }

        public DateTime MinDate { get; set; }

        public List<Product> Products
        {
            get => _products;
            set
            {
                _products = value;

                OnPropertyChanged(nameof(Products));
            }
        }

        public double Total
        {
            get => _total;
            set
            {
                _total = value;

                // Total also drives ShowTotal. A sum of exactly 0, for example after the last
                // product is deleted, hides the total.
                if (_total == 0)
                    ShowTotal = false;
                else
                    ShowTotal = true;

                OnPropertyChanged(nameof(Total));
            }
        }
        #endregion

        #region COMMANDS

        public ICommand CancelCommand { get; set; }

        public ICommand SaveCommand { get; set; }

        public ICommand AddProductCommand { get; set; }

        public ICommand DeleteCommand { get; }

        public bool _showTotal = false;

        public bool ShowTotal
        {
            get => _showTotal;
            set
            {
                _showTotal = value;

                OnPropertyChanged(nameof(ShowTotal));
            }
        }
        #endregion


        #region STATIC TEMP OBJECTS

        /// <summary>
        /// StaticProducts is shared across instances and outlives this page.
        /// SaleProductViewModel.Add appends to it, and Init and Delete copy it into Products.
        /// </summary>
        public static List<Product> StaticProducts { get; set; } = new List<Product>();
        #endregion

        #region CONSTRUCTOR


        public RegistrationInfoViewModel()
        {
            AddProductCommand = new Command(async () => await AddProduct());
            DeleteCommand = new Command<Product>(p => Delete(p));
            CancelCommand = new Command(async () => await Cancel());
            SaveCommand = new Command(async () => await Save());

            // Date and hour default to the moment the view model is created. Save later joins them
            // into one local timestamp.
            Hour = new TimeEntry { Label = AppResources.SaleHour, Value = DateTime.Now.TimeOfDay };

            Date = new DateEntry { Label = AppResources.SaleDate, Value = DateTime.Now };

            HardwareStore = new PickerEntry { Label = AppResources.ShopName };

            TicketID = new BaseEntry { Label = AppResources.SaleTicket };

            Notes = new BaseEntry { Label = AppResources.SaleNotes };

            (MinDate, MaxDate) = DateRange();

        }

        /// <summary>
        /// UsernameRequest can only be set. When no username matches, Find yields null, and Init
        /// then leaves the page.
        /// </summary>
        public string UsernameRequest
        {
            set
            {
                UserInfo = SearchUserSaleRegistrationViewModel.UserInfos.Find(it => it.Username == value);
            }
        }

        public async Task SearchBranches()
        {
            // A single page of at most 200 shops is requested, starting at offset 0.
            var request = new GetShopsBySellerDealerRQ
            {
                Session = await Rallanix.DynamicResources.TokenResource.Instance.CustomerArea(),
                Pagination = new bravovan.Model.Pagination
                {
                    InitLimit = 0,
                    RowCount = 200
                }
            };

            var response = await request.Send();

            // A failed answer shows an error toast and leaves Branches as it was, so the next Init
            // asks again while the list is still empty.
            if (response.AnswerCode != ClientCode.CORRECT)
            {
                this.ShowToastModal(AppResources.SaleRecord, response.Message, Views.Template.ToastModal.Type.ERROR);
                return;
            }

            // AddRange appends; Init asks only while the list is empty, so each shop is listed once
            // and the chosen one stays chosen when the page appears again.
            Branches.AddRange(response.Shops.Where(x=> x.BehaviorFlags.IsEnabled));

        }

        public async Task Init()
        {

            // With no customer selected, the page cannot register anything, so it waits 300 ms and
            // pops itself.
            if (UserInfo == null)
            {
                await Task.Delay(300);
                await Shell.Current.Navigation.PopAsync();
                return;
            }

            if (Branches.Count == 0)
                await SearchBranches();

            // A new list is assigned rather than edited in place, so the setter raises
            // PropertyChanged and the bound view shows products added on the add-product page.
            // Total is the sum of each product's Total.
            Products = new List<Product>(StaticProducts);
            Total = Products.Sum(it => it.Total);
        }


        #endregion

        #region METHOD


        /// <summary>
        /// Returns the first and last day of the current month, used as the date picker limits. For
        /// example, on day 17 of a 30-day month the range is day 1 to day 30, because the first of
        /// the next month minus one day is day 30.
        /// </summary>
        private (DateTime, DateTime) DateRange()
        {
            var now = DateTime.Now;
            var firstDayOfMonth = new DateTime(now.Year, now.Month, 1);

            var lastDayOfMonth = firstDayOfMonth.AddMonths(1).AddDays(-1);
            return (firstDayOfMonth, lastDayOfMonth);
        }

        private async Task AddProduct()
        {

            await Shell.Current.GoToAsync("add_sale_product");

        }

        /// <summary>
        /// Removes the item from the shared static list, then rebuilds Products and Total from it,
        /// the same way Init does.
        /// </summary>
        private void Delete(Product product)
        {
            RegistrationInfoViewModel.StaticProducts.Remove(product);

            Products = new List<Product>(StaticProducts);
            Total = Products.Sum(it => it.Total);

        }

        private async Task Cancel()
        {
            // Clearing UserInfo means a later Init on this instance finds no customer and pops.
            UserInfo = null;
            await Shell.Current.GoToAsync("//home");
        }

        #endregion

        #region SAVE

        private async Task Save()
        {

            // Validation runs before the Block check, so field errors still show while a save is
            // in progress.
            if (!Validate())
                return;

            if (Block)
                return;
            Block = true;

            List<SaleProduct> productList = new List<SaleProduct>();





            // Takes only the calendar day from the date entry and adds the hour entry's time of
            // day. A picked day with 14:30 in the hour entry gives 14:30 on that day.
            var date = Date.Value.Value.Date.Add(Hour.Value);
            foreach (var p in Products)
            {
                // Each product becomes a SaleProduct with its code, unit price and quantity.
                productList.Add(new SaleProduct { Code = p.Code, Price = p.UnitPrice, Amount = p.Quantity });
            }

            // TotalMoney is recomputed as quantity times unit price. For example, 2 × 15.5 plus 1
            // × 4 gives 35. It does not use Product.Total, which Init uses for the displayed sum.
            // NodeId is the id of the shop chosen in the picker.
            var request = new OfflineSaleByCardRQ
            {
                Session = await TokenResource.Instance.CustomerArea(),
                Card = this.UserInfo.Card,
                NodeId = this.HardwareStore.Value.GetSelectedId(),
                TotalMoney = Products.Sum(p => p.Quantity * p.UnitPrice),
                TicketID = TicketID.Value,
                Notes = Notes.Value,
                ProductList = productList,
                LocalTime = date
            };

            var response = await request.Send();

            // Block is released as soon as the sale answer arrives, so a failed save can be
            // retried at once.
            Block = false;

            if (response.AnswerCode != ClientCode.CORRECT)
            {
                this.ShowToastModal(AppResources.SaleRecord, response.Message, Views.Template.ToastModal.Type.ERROR);
                return;
            }
            
            //update profile
                var requestProfile = new bravovan.CustomerArea.Request.GetCustomerRQ  
                {
                    Session = await Rallanix.DynamicResources.TokenResource.Instance.CustomerArea()
                };

                // Refreshes the cached customer profile after a sale. If this call fails, it is
                // ignored and navigation still goes ahead.
                var responseProfile = await requestProfile.Send();

            if (responseProfile.AnswerCode == ClientCode.CORRECT)
            {
                Model.Profile.CustomerProfile.Instance.SetInfoFromCustomer(responseProfile.Customer);
            }

            
            // The success route carries the result type and the points charged for this movement
            // as query parameters.
            await Shell.Current.GoToAsync($"success?type=REGISTER_SALE&points={response.Movement_ChargedPoints}");

        }

        /// <summary>
        /// Uses &amp;= rather than &amp;&amp; so every entry runs its own Validate and shows its
        /// own error, even after an earlier entry has failed.
        /// </summary>
        private bool Validate()
        {
            var valid = Date.Validate();

            valid &= Hour.Validate();

            valid &= HardwareStore.Validate();

            valid &= Notes.Validate();

            valid &= TicketID.Validate();

            this.ProductRequired = Products.Count == 0;

            valid &= !ProductRequired;

            return valid;
        }
        #endregion
    }
}
