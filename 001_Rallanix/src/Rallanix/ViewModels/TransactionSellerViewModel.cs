/*
 * Loads a seller's movements into three paged lists from one endpoint; the requests differ only in
 * the estatus field, and the rejected search sends none. Each list has a static back list and a
 * static offset that outlive the view model. Init fetches only when its cache is empty, Refresh
 * drops the cache and restarts at offset 0, and the threshold commands fetch and append the next
 * page. Each Search method builds the request and advances the offset by SHIFT on a 200 reply. It
 * then appends the page to the back list and returns it for the visible list. ReInitStatus wipes
 * every cache and offset.
 */
using Rallanix.Configuration;
using Rallanix.Extensions;
using Rallanix.Model.Profile;
using Rallanix.Model.Transactions;
using Rallanix.Rest;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    public class TransactionSellerViewModel : BaseViewModel
    {
        /// <summary>
        /// Visible lists. Each one mirrors its back list after Init or Refresh and grows by one
        /// page on each threshold event.
        /// </summary>
        public RangeObservableCollection<Movement> InReviewList { get; set; } = new RangeObservableCollection<Movement>();
        public RangeObservableCollection<Movement> ApprovedList { get; set; } = new RangeObservableCollection<Movement>();
        public RangeObservableCollection<Movement> RejectedList { get; set; } = new RangeObservableCollection<Movement>();

        /// <summary>
        /// Set after each load to whether the matching visible list is empty.
        /// </summary>
        private bool _showNoInReviewMessage = false;
        public bool ShowNoInReviewMessage
        {
            get => _showNoInReviewMessage;
            set { _showNoInReviewMessage = value; OnPropertyChanged(nameof(ShowNoInReviewMessage)); }
        }

        private bool _showNoApprovedMessage = false;
        public bool ShowNoApprovedMessage
        {
            get => _showNoApprovedMessage;
            set { _showNoApprovedMessage = value; OnPropertyChanged(nameof(ShowNoApprovedMessage)); }
        }
        private bool _showNoRejectedMessage = false;
        public bool ShowNoRejectedMessage
        {
            get => _showNoRejectedMessage;
            set { _showNoRejectedMessage = value; OnPropertyChanged(nameof(ShowNoRejectedMessage)); }
        }

        #region Pull To Refresh and Item Theshold Reached 

        private bool _isRefreshingInReview;
        public bool IsRefreshingInReview
        {
            get => _isRefreshingInReview;
            set { _isRefreshingInReview = value; OnPropertyChanged(nameof(IsRefreshingInReview)); }
        }
        
        /// <summary>
        /// Holds 1 while more pages may remain and -1 once a short page arrives. Every search from
        /// offset 0 resets it to 1.
        /// </summary>
        private int _itemTresholdInReview;
        public int ItemTresholdInReview
        {
            get => _itemTresholdInReview;
            set { _itemTresholdInReview = value; OnPropertyChanged(nameof(ItemTresholdInReview)); }
        }

        private bool _isRefreshingApproved;
        public bool IsRefreshingApproved
        {
            get => _isRefreshingApproved;
            set { _isRefreshingApproved = value; OnPropertyChanged(nameof(IsRefreshingApproved)); }
        }

        private int _itemTresholdApproved;
        public int ItemTresholdApproved
        {
            get => _itemTresholdApproved;
            set { _itemTresholdApproved = value; OnPropertyChanged(nameof(ItemTresholdApproved)); }
        }

        private bool _isRefreshingRejected;
        public bool IsRefreshingRejected
        {
            get => _isRefreshingRejected;
            set { _isRefreshingRejected = value; OnPropertyChanged(nameof(IsRefreshingRejected)); }
        }

        private int _itemTresholdRejected;
        public int ItemTresholdRejected
        {
            get => _itemTresholdRejected;
            set { _itemTresholdRejected = value; OnPropertyChanged(nameof(ItemTresholdRejected)); }
        }


        public ICommand ItemTresholdReachedInReviewCommand { get; }
        public ICommand ItemTresholdReachedApprovedCommand { get; }
        public ICommand ItemTresholdReachedRejectedCommand { get; }

        #endregion

        public ICommand ReloadInReviewCommand { get; }
        public ICommand ReloadApprovedCommand { get; }
        public ICommand ReloadRejectedCommand { get; }


        private short _selectedViewModelIndex;
        public short SelectedViewModelIndex
        {
            get => _selectedViewModelIndex;
            set { _selectedViewModelIndex = value; OnPropertyChanged(nameof(SelectedViewModelIndex)); }
        }

        public ICommand BackCommand { get; }

        /// <summary>
        /// Back List for 3 types of movements
        /// </summary>
        public static List<Movement> InReviewBackList { get; set; } = new List<Movement>();
        /// <summary>
        /// Like InReviewBackList, this list is static, so loaded rows survive a new view model
        /// instance and Init shows them again without a request.
        /// </summary>
        public static List<Movement> ApprovedBackList { get; set; } = new List<Movement>();
        public static List<Movement> RejectedBackList { get; set; } = new List<Movement>();

        /// <summary>
        /// Page size. Every request asks for SHIFT rows starting at the list's offset.
        /// </summary>
        private static ushort SHIFT = 20;
        /// <summary>
        /// Offset of the next page per list, shared by all instances. ReInitStatus and the matching
        /// Refresh reset it to 0.
        /// </summary>
        private static ushort initLimitInReview = 0;
        private static ushort initLimitApproved = 0;
        private static ushort initLimitRejected = 0;
       
        public TransactionSellerViewModel()
        {
            ItemTresholdInReview = 1;
            ItemTresholdApproved = 1;
            ItemTresholdRejected = 1;

            BackCommand = new Command(async () => await BackAction());
            ReloadInReviewCommand = new Command(async () => await RefreshInReview());
            ReloadApprovedCommand = new Command(async () => await RefreshApproved());
            ReloadRejectedCommand = new Command(async () => await RefreshRejected());
            ItemTresholdReachedInReviewCommand = new Command(async () => await ItemsTresholdReachedInReview());
            ItemTresholdReachedApprovedCommand = new Command(async () => await ItemsTresholdReachedApproved());
            ItemTresholdReachedRejectedCommand = new Command(async () => await ItemsTresholdReachedRejected());
        }

        /// <summary>
        /// Empties all three caches and offsets, so the next Init for each list fetches again from
        /// the first page.
        /// </summary>
        public static void ReInitStatus()
        {
            InReviewBackList.Clear();
            ApprovedBackList.Clear();
            RejectedBackList.Clear();
            initLimitInReview = 0;
            initLimitApproved = 0;
            initLimitRejected = 0;
        }

        public async Task BackAction()
        {
            await Shell.Current.Navigation.PopAsync();
        }


        /// <summary>
        /// Loads the lists one after another, so the approved and rejected lists wait for the
        /// in-review load to finish.
        /// </summary>
        public async Task SearchMovements()
        {
            await InitInReview();
            await InitApproved();
            await InitRejected();
        }

        public async Task InitInReview()
        {
            // A request is made only when the cache is empty. Otherwise the visible list is
            // rebuilt from cached rows, including pages appended earlier.
            if (InReviewBackList.Count == 0) await SearchInReview();
            InReviewList.Clear();
            InReviewList.AddRange(InReviewBackList);
            ShowNoInReviewMessage = InReviewList.Count == 0;
        }

        public async Task RefreshInReview()
        {
            // Cache and offset are cleared before searching, so the reload starts at offset 0 and
            // the visible list ends up holding only the first page.
            InReviewBackList.Clear();
            initLimitInReview = 0;
            await SearchInReview();
            InReviewList.Clear();
            InReviewList.AddRange(InReviewBackList);
            ShowNoInReviewMessage = InReviewList.Count == 0;
            // Clears the pull-to-refresh flag after the list is rebuilt.
            IsRefreshingInReview = false;
        }


        private async Task ItemsTresholdReachedInReview()
        {
            // Block stops a second threshold event from requesting the same offset while a page is
            // still loading.
            if (Block)
                return;
            Block = true;
            InReviewList.AddRange(await SearchInReview());
            ShowNoInReviewMessage = InReviewList.Count == 0;
            Block = false;
        }

        public async Task<List<Movement>> SearchInReview()
        {
            // A search from offset 0 re-arms paging and undoes a -1 left by an earlier end of
            // list.
            if (initLimitInReview == 0) ItemTresholdInReview = 1;
            // limit is sent as "offset,count", so the third page is requested as "40,20".
            var request = new Dictionary<string, string>
            {
                { "user", Configuration.Configuration.Instance.TicketRecordUser },
                { "pass", Configuration.Configuration.Instance.TicketRecordPass },
                { "carduser", CustomerProfile.Instance.Card },
                { "estatus", "1" },
                { "limit",string.Format("{0},{1}", initLimitInReview, SHIFT) }
            };
            // Customers whose Category equals CategorySUPRA get an extra tipo=supra field.
            if (CustomerProfile.Instance.Category == Configuration.Configuration.Instance.CategorySUPRA)
            {
                request.Add("tipo", "supra");
            }

            string movementJson = await PostRequest.PostFormUrlEncoded(Configuration.Configuration.Instance.MovementsSellerURL, request);
            // A reply without "status":200 yields an empty page and leaves the offset and cache
            // unchanged, so the next call asks for the same page.
            if (!movementJson.Contains("\"status\":200"))
            {
                return new List<Movement>();
            }
            MovementsResponse movement = JsonConvert.DeserializeObject<MovementsResponse>(movementJson);
            // The offset advances before the size check, so after pages of 20, 20 and 7 rows it
            // reads 60.
            initLimitInReview += SHIFT;

            // A page shorter than SHIFT is taken as the last one. Paging stops, and a Movement
            // with ShowWarning set is appended, then cached and counted along with the real rows.
            // An empty last page therefore still produces one row.
            if (movement.Result.Count < SHIFT)
            {
                ItemTresholdInReview = -1;
                movement.Result.Add(new Movement { ShowWarning = true });
            }

            InReviewBackList.AddRange(movement.Result);
            return movement.Result;
        }

        public async Task InitApproved()
        {
            if (ApprovedBackList.Count == 0) await SearchApproved();
            ApprovedList.Clear();
            ApprovedList.AddRange(ApprovedBackList);
            ShowNoApprovedMessage = ApprovedList.Count == 0;
        }

        public async Task RefreshApproved()
        {
            ApprovedBackList.Clear();
            initLimitApproved = 0;
            await SearchApproved();
            ApprovedList.Clear();
            ApprovedList.AddRange(ApprovedBackList);
            ShowNoApprovedMessage = ApprovedList.Count == 0;
            IsRefreshingApproved = false;
        }


        private async Task ItemsTresholdReachedApproved()
        {
            if (Block)
                return;
            Block = true;
            ApprovedList.AddRange(await SearchApproved());
            ShowNoApprovedMessage = ApprovedList.Count == 0;
            Block = false;
        }

        public async Task<List<Movement>> SearchApproved()
        {
            if (initLimitApproved == 0) ItemTresholdApproved = 1;
            var request = new Dictionary<string, string>
            {
                { "user", Configuration.Configuration.Instance.TicketRecordUser },
                { "pass", Configuration.Configuration.Instance.TicketRecordPass },
                { "carduser", CustomerProfile.Instance.Card },
                { "estatus", "6" },
                { "limit", string.Format("{0},{1}", initLimitApproved, SHIFT) }
            };
            if (CustomerProfile.Instance.Category == Configuration.Configuration.Instance.CategorySUPRA)
            {
                request.Add("tipo", "supra");
            }
            string movementJson = await PostRequest.PostFormUrlEncoded(Configuration.Configuration.Instance.MovementsSellerURL, request);
            if (!movementJson.Contains("\"status\":200"))
            {
                return new List<Movement>();
            }
            MovementsResponse movement = JsonConvert.DeserializeObject<MovementsResponse>(movementJson);
            initLimitApproved += SHIFT;

            // Stops paging the same way as the other lists, but adds no ShowWarning row.
            if (movement.Result.Count < SHIFT) ItemTresholdApproved = -1;


            ApprovedBackList.AddRange(movement.Result);
            return movement.Result;
        }

        //rechazados
        public async Task InitRejected()
        {
            if (RejectedBackList.Count == 0) await SearchRejected();
            RejectedList.Clear();
            RejectedList.AddRange(RejectedBackList);
            ShowNoRejectedMessage = RejectedList.Count == 0;
        }

        public async Task RefreshRejected()
        {
            RejectedBackList.Clear();
            initLimitRejected = 0;
            await SearchRejected();
            RejectedList.Clear();
            RejectedList.AddRange(RejectedBackList);
            ShowNoRejectedMessage = RejectedList.Count == 0;
            IsRefreshingRejected = false;
        }


        private async Task ItemsTresholdReachedRejected()
        {
            if (Block)
                return;
            Block = true;
            RejectedList.AddRange(await SearchRejected());
            ShowNoRejectedMessage = RejectedList.Count == 0;
            Block = false;
        }

        public async Task<List<Movement>> SearchRejected()
        {
            if (initLimitRejected == 0) ItemTresholdRejected = 1;
            // No estatus field is sent here, unlike the other two searches.
            var request = new Dictionary<string, string>
            {
                { "user", Configuration.Configuration.Instance.TicketRecordUser },
                { "pass", Configuration.Configuration.Instance.TicketRecordPass },
                { "carduser", CustomerProfile.Instance.Card },
                { "limit",string.Format("{0},{1}", initLimitRejected, SHIFT) }
            };
            if (CustomerProfile.Instance.Category == Configuration.Configuration.Instance.CategorySUPRA)
            {
                request.Add("tipo", "supra");
            }

            string movementJson = await PostRequest.PostFormUrlEncoded(Configuration.Configuration.Instance.MovementsSellerURL, request);
            if (!movementJson.Contains("\"status\":200"))
            {
                return new List<Movement>();
            }
            MovementsResponse movement = JsonConvert.DeserializeObject<MovementsResponse>(movementJson);
            initLimitRejected += SHIFT;

            // As in the in-review list, the last page ends with a ShowWarning row.
            if (movement.Result.Count < SHIFT)
            {
                ItemTresholdRejected = -1;
                movement.Result.Add(new Movement { ShowWarning = true });
            }


            RejectedBackList.AddRange(movement.Result);
            return movement.Result;
        }
    }
}
