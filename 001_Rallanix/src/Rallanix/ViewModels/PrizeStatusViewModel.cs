/*
 * Loads two prize-status lists: delivered prizes from GetExchangePrizesRQ and in-transit prizes
 * from GetNotExchangedPrizesRQ. Each goes into a static list that the Init and Refresh methods
 * copy into a bound observable collection. Both searches page with the static SHIFT row count from
 * a static offset and flatten each exchange's items into ProductStatus entries. A non-CORRECT
 * answer leaves the static list empty, which turns on that tab's empty-state message. Because
 * lists and offsets are static, all instances and ReInitStatus share them, and each constructor
 * replaces both lists.
 */
using Rallanix.Extensions;
using Rallanix.Model.PrizeStatus;
using Rallanix.Resx;
using Rallanix.WSClient.CustomerArea;
using Rallanix.WSClient.CustomerArea.Request;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    public class PrizeStatusViewModel : BaseViewModel
    {
        public ObservableCollection<ProductStatus> InTransitPrizes { get; set; }
        public ObservableCollection<ProductStatus> DeliveredPrizes { get; set; }
        /// <summary>
        /// Static, so shared by every instance; the constructor replaces both lists, and
        /// ReInitStatus clears them without needing an instance.
        /// </summary>
        public static List<ProductStatus> InTransitPrizesList { get; set; }
        public static List<ProductStatus> DeliveredPrizesList { get; set; }
        /// <summary>
        /// One refresh flag per tab, each cleared at the end of its own Refresh method.
        /// </summary>
        private bool _isRefreshingIT;
        private bool _isRefreshingDP;
        private int _selectedViewModelIndex;
        public ICommand BackCommand { get; }
        public ICommand ReloadInTransitPrizesCommand { get; }
        public ICommand ReloadDeliveredPrizesCommand { get; }

        public bool IsRefreshingInTransitPrizes
        {
            get { return _isRefreshingIT; }
            set
            {
                _isRefreshingIT = value;
                OnPropertyChanged("IsRefreshingInTransitPrizes");
            }
        }

        public bool IsRefreshingDeliveredPrizes
        {
            get { return _isRefreshingDP; }
            set 
            { 
                _isRefreshingDP = value;
                OnPropertyChanged("IsRefreshingDeliveredPrizes");
            }
        }

        public int SelectedViewModelIndex
        {
            get { return _selectedViewModelIndex; }
            set 
            { 
                _selectedViewModelIndex = value;
                OnPropertyChanged("SelectedViewModelIndex");
            }
        }

        private bool _showInTransitPrizes = false;

        public bool ShowInTransitPrizesMessage
        {
            get { return _showInTransitPrizes; }
            set 
            { 
                _showInTransitPrizes = value; 
                OnPropertyChanged("ShowInTransitPrizesMessage"); 
            }
        }

        private bool _showDeliveredPrizes = false;

        public bool ShowDeliveredPrizesMessage
        {
            get { return _showDeliveredPrizes; }
            set 
            { 
                _showDeliveredPrizes = value; 
                OnPropertyChanged("ShowDeliveredPrizesMessage"); 
            }
        }

        public PrizeStatusViewModel()
        {
            InTransitPrizes = new ObservableCollection<ProductStatus>();
            DeliveredPrizes = new ObservableCollection<ProductStatus>();
            InTransitPrizesList = new List<ProductStatus>();
            DeliveredPrizesList = new List<ProductStatus>();
            BackCommand = new Command(async () => await BackAction());
            ReloadDeliveredPrizesCommand = new Command(async () => await RefreshDelivered());
            ReloadInTransitPrizesCommand = new Command(async () => await RefreshNotExchanged());
        }

        public static void ReInitStatus()
        {
            // The null checks let this static method run before any instance has created the
            // lists; both paging offsets go back to the first page.
            if (DeliveredPrizesList != null)
            {
                DeliveredPrizesList.Clear();
            }
            if (InTransitPrizesList != null)
            {
                InTransitPrizesList.Clear();
            }
            InitLimitDelivered = 0;
            InitLimitInTransit = 0;
        }

        public async Task BackAction()
        {
            await Shell.Current.Navigation.PopAsync();
        }

        /// <summary>
        /// Init and Refresh for this tab differ only in that Refresh resets the offset to 0 first
        /// and clears IsRefreshingDeliveredPrizes at the end.
        /// </summary>
        public async Task InitDelivered()
        {
            await SearchExchangePrizes();
            DeliveredPrizes.Clear();
            DeliveredPrizes.AddRange(DeliveredPrizesList);
            ShowDeliveredPrizesMessage = DeliveredPrizes.Count == 0;
        }

        public async Task RefreshDelivered()
        {            
            InitLimitDelivered = 0;            
            await SearchExchangePrizes();
            DeliveredPrizes.Clear();
            DeliveredPrizes.AddRange(DeliveredPrizesList);
            ShowDeliveredPrizesMessage = DeliveredPrizes.Count == 0;
            IsRefreshingDeliveredPrizes = false;
        }

        public async Task SearchExchangePrizes()
        {
            // Cleared before the request, so a failed or empty answer leaves the list empty rather
            // than holding the previous results.
            DeliveredPrizesList.Clear();
            // Asks for SHIFT rows starting at InitLimitDelivered, ordered by
            // MOVEMENT_LOCAL_TIME_EXCHANGED_CODE; with the offset at 0, as after a refresh, this
            // reads rows 0 to 49.
            GetExchangePrizesRQ request = new GetExchangePrizesRQ
            {
                Session = await Rallanix.DynamicResources.TokenResource.Instance.CustomerArea(),
                Pagination = new bravovan.Model.Pagination()
                {
                    InitLimit = InitLimitDelivered,
                    RowCount = SHIFT,
                    Orders = new List<bravovan.Model.Order>()
                    {
                        new bravovan.Model.Order{
                            ColumnName = "MOVEMENT_LOCAL_TIME_EXCHANGED_CODE", 
                            Criterial = false
                        }
                    }
                }
            };

            WSClient.CustomerArea.Response.GetExchangePrizesRP response = await request.Send();

            if (response.AnswerCode != ClientCode.CORRECT)
            {
                return;
            }
            List<ProductStatus> prizeList = new List<ProductStatus>();

            // Each exchange can hold several prize items, and every item becomes its own
            // ProductStatus repeating the exchange's Code, so 2 exchanges with 3 and 1 items give
            // 4 entries.
            foreach (WSClient.Model.ExchangePrize prize in response.Prizes)
            {
                foreach (WSClient.Model.ExchangePrize1 item in prize.PrizeList)
                {
                    // ImageURL is the configured URLFNET base, a slash and the prize's PathImage.
                    // TrackingNumber and Parcel fall back to the NotAssigned resource text when
                    // tracking data is missing. For a prize in the virtual-prize category each
                    // comma in the sending company becomes a line break, so "A,B" shows as two
                    // lines, while other categories keep the text unchanged.
                    ProductStatus product = new ProductStatus
                    {
                        Id = item.Prize.Id,
                        Name = item.Prize.Name,
                        ImageURL = Configuration.Configuration.Instance.URLFNET + "/" + item.Prize.PathImage,
                        Code = prize.Code,
                        Points = (int)item.Prize.Points,
                        CatalogId = item.Prize.IdCatalog,
                        Quantity = item.Quantity,
                        Date = item.ExchangeDate,
                        TrackingNumber = item.TrackingSend?.TrackingNumber != null ? item.TrackingSend.TrackingNumber : AppResources.NotAssigned,
                        Parcel = item.TrackingSend?.SendingCompany == null ? AppResources.NotAssigned : item.Prize.Category?.Id == Configuration.Configuration.Instance.CategoryVirtualPrize ? item.TrackingSend.SendingCompany.Replace(",", "\n") : item.TrackingSend.SendingCompany,
                        MovementId = item.MovementDeliver.Id,
                        StarRate = item.Review.StarRate,
                        UseReview = item.Review.UseReview,
                        DiscountVoucherPointsApplyCount = item.DiscountVoucherPointsApplyCount,
                        IsVirtualBonus = (item.Prize.Category?.Id == Configuration.Configuration.Instance.CategoryVirtualPrize)
                    };
                    prizeList.Add(product);
                }
            }

            // Entries are gathered locally and appended only after the whole response is mapped,
            // so an exception partway through leaves the static list empty rather than partly
            // filled.
            foreach (ProductStatus item in prizeList)
            {
                DeliveredPrizesList.Add(item);
            }
        }

        /// <summary>
        /// Same flow as the delivered tab, driven by SearchNotExchangePrizes and
        /// InTransitPrizesList.
        /// </summary>
        public async Task InitNotExchanged()
        {
            await SearchNotExchangePrizes();
            InTransitPrizes.Clear();
            InTransitPrizes.AddRange(InTransitPrizesList);
            ShowInTransitPrizesMessage = InTransitPrizes.Count == 0;
        }

        /// <summary>
        /// Resets the in-transit offset before searching and clears IsRefreshingInTransitPrizes
        /// only after the collection is rebuilt.
        /// </summary>
        public async Task RefreshNotExchanged()
        {
            InitLimitInTransit = 0;
            await SearchNotExchangePrizes();
            InTransitPrizes.Clear();
            InTransitPrizes.AddRange(InTransitPrizesList);
            ShowInTransitPrizesMessage = InTransitPrizes.Count == 0;
            IsRefreshingInTransitPrizes = false;
        }

        public async Task SearchNotExchangePrizes()
        {
            // As in SearchExchangePrizes, clearing first means a non-CORRECT answer leaves an
            // empty list and shows the in-transit empty-state message.
            InTransitPrizesList.Clear();
            GetNotExchangedPrizesRQ request = new GetNotExchangedPrizesRQ
            {
                Session = await Rallanix.DynamicResources.TokenResource.Instance.CustomerArea(),
                Pagination = new bravovan.Model.Pagination()
                {
                    InitLimit = InitLimitInTransit,
                    RowCount = SHIFT,
                    Orders = new List<bravovan.Model.Order>()
                    {
                        new bravovan.Model.Order{
                            ColumnName = "MOVEMENT_LOCAL_TIME_EXCHANGED_CODE",
                            Criterial = false
                        }
                    }
                }
            };

            WSClient.CustomerArea.Response.GetNotExchangedPrizesRP response = await request.Send();

            if (response.AnswerCode != ClientCode.CORRECT)
            {
                return;
            }
            List<ProductStatus> prizeList = new List<ProductStatus>();

            foreach (WSClient.Model.ExchangePrize prize in response.Prizes)
            {
                foreach (WSClient.Model.ExchangePrize1 item in prize.PrizeList)
                {
                    // This mapping fills fewer fields than the delivered one: no Id, CatalogId,
                    // MovementId or review values, and Parcel keeps the sending company text
                    // unchanged for every category.
                    ProductStatus product = new ProductStatus
                    {
                        Name = item.Prize.Name,                        
                        ImageURL = Configuration.Configuration.Instance.URLFNET + "/" + item.Prize.PathImage,
                        Points = (int)item.Prize.Points,
                        Quantity = item.Quantity,
                        Date = item.ExchangeDate,
                        Code = prize.Code,
                        TrackingNumber = item.TrackingSend?.TrackingNumber != null ? item.TrackingSend.TrackingNumber : AppResources.NotAssigned,
                        Parcel = item.TrackingSend?.SendingCompany != null ? item.TrackingSend.SendingCompany : AppResources.NotAssigned,
                        DiscountVoucherPointsApplyCount = item.DiscountVoucherPointsApplyCount,
                        IsVirtualBonus = item.Prize.Category?.Id == Configuration.Configuration.Instance.CategoryVirtualPrize
                    };
                    prizeList.Add(product);
                }
            }

            foreach (ProductStatus item in prizeList)
            {
                InTransitPrizesList.Add(item);
            }
        }

        #region STATIC FIELDS
        /// <summary>
        /// SHIFT is the page size; the two offsets are set to 0 by ReInitStatus and by the matching
        /// Refresh method.
        /// </summary>
        static short SHIFT = 50;
        static short InitLimitDelivered = 0;
        static short InitLimitInTransit = 0;
        #endregion
    }
}
