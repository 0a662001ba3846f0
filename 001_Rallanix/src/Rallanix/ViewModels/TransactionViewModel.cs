/*
 * Shows a customer's point movements in two paged lists, Transactions and PointsRedeemed. Each
 * list is fed by a GetMovementsRQ sent with a customer-area session and ordered by
 * MOVEMENT_LOCAL_DATE. The redeemed list requests kind 7; the transactions list requests no kind
 * and drops any kind 7 rows it gets back. Static lists and offsets cache loaded pages across
 * instances. Init fetches only on an empty cache, Refresh restarts from offset 0, and the
 * threshold commands append the next page. The end of a list is found from the total record count
 * in the reply's pagination.
 */
using Rallanix.Extensions;
using Rallanix.Model.Transactions;
using Rallanix.Resx;
using Rallanix.WSClient.CustomerArea.Request;
using Rallanix.WSClient.CustomerArea.Response;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    public class TransactionViewModel : BaseViewModel
    {
        public RangeObservableCollection<TransactionPoint> Transactions { get; set; } = new RangeObservableCollection<TransactionPoint>();
        public RangeObservableCollection<RedeemPrize> PointsRedeemed { get; set; } = new RangeObservableCollection<RedeemPrize>();

        private bool _showNoTransactionsMessage = false; 
        public bool ShowNoTransactionsMessage
        {
            get => _showNoTransactionsMessage;
            set { _showNoTransactionsMessage = value; OnPropertyChanged(nameof(ShowNoTransactionsMessage)); }
        }

        /// <summary>
        /// Set after each load to whether PointsRedeemed is empty.
        /// </summary>
        private bool _showNoPoinstChangedMessage = false;
        public bool ShowNoPoinstChangedMessage
        {
            get => _showNoPoinstChangedMessage;
            set { _showNoPoinstChangedMessage = value; OnPropertyChanged(nameof(ShowNoPoinstChangedMessage)); }
        }                            
                                     
        #region Pull To Refresh and Item Theshold Reached 

        private bool _isRefreshingT;
        public bool IsRefreshingTransactions
        {
            get => _isRefreshingT;
            set { _isRefreshingT = value; OnPropertyChanged(nameof(IsRefreshingTransactions)); }
        }

        private bool _isRefreshingP;
        public bool IsRefreshingRedeemPoints
        {
            get => _isRefreshingP;
            set { _isRefreshingP = value; OnPropertyChanged(nameof(IsRefreshingRedeemPoints)); }
        }

        /// <summary>
        /// Holds 1 while more pages remain and -1 once the offset passes the server's total record
        /// count.
        /// </summary>
        private int _itemTresholdTrans;
        public int ItemTresholdTrans
        {
            get => _itemTresholdTrans;
            set { _itemTresholdTrans = value; OnPropertyChanged(nameof(ItemTresholdTrans)); }
        }

        private int _itemTresholdRedeem;
        public int ItemTresholdRedeem
        {
            get => _itemTresholdRedeem;
            set { _itemTresholdRedeem = value; OnPropertyChanged(nameof(ItemTresholdRedeem)); }
        }

        public ICommand ItemTresholdReachedTransCommand { get; }
        public ICommand ItemTresholdReachedRedeemCommand { get; }

        #endregion

        public ICommand ReloadTransactionCommand { get; }
        public ICommand ReloadRedeemPointsCommand { get; }


        private short _selectedViewModelIndex;
        public short SelectedViewModelIndex
        {
            get => _selectedViewModelIndex;
            set { _selectedViewModelIndex = value; OnPropertyChanged(nameof(SelectedViewModelIndex)); }
        }

        public ICommand BackCommand { get; }

        /// <summary>
        /// Static caches of every page loaded so far, shared by all instances.
        /// </summary>
        public static List<TransactionPoint> TransactionsList { get; set; } = new List<TransactionPoint>();
        public static List<RedeemPrize> PointsRedeemedList { get; set; } = new List<RedeemPrize>();

        /// <summary>
        /// Page size and next offset per list. An offset grows by SHIFT only after a correct reply.
        /// </summary>
        private static ushort SHIFT = 20;
        private static ushort initLimitTransaction = 0;
        private static ushort initLimitRedeemed = 0;

        public TransactionViewModel()
        {
            ItemTresholdTrans = 1;
            ItemTresholdRedeem = 1;

            BackCommand = new Command(async () => await BackAction());
            ReloadTransactionCommand = new Command(async () => await RefreshTransactions());
            ReloadRedeemPointsCommand = new Command(async () => await RefreshRedeemPrize());
            ItemTresholdReachedTransCommand = new Command(async () => await ItemsTresholdReachedTransactions());
            ItemTresholdReachedRedeemCommand = new Command(async () => await ItemsTresholdReachedRedeem());
        }

        /// <summary>
        /// Replaces both caches with new empty lists and zeroes both offsets, so the next Init
        /// fetches the first page. ReInitStatus does the same.
        /// </summary>
        public static void Reset()
        {
            TransactionsList = new List<TransactionPoint>();
            PointsRedeemedList = new List<RedeemPrize>();
            initLimitTransaction = 0;
            initLimitRedeemed = 0;
        }

        public static void ReInitStatus()
        {
            TransactionsList = new List<TransactionPoint>();
            PointsRedeemedList = new List<RedeemPrize>();
            initLimitTransaction = 0;
            initLimitRedeemed = 0;
        }

        public async Task BackAction()
        {
            await Shell.Current.Navigation.PopAsync();
        }


        /// <summary>
        /// Search Transactions and RedeemPrizes
        /// </summary>
        public async Task SearchMovements()
        {
            await InitTransactions();
            await InitRedeemPrize();
        }

        /// <summary>
        /// Search Transactions
        /// </summary>
        public async Task InitTransactions()
        {
            // Fetches only when the cache is empty. Otherwise the cached pages are shown again.
            if (TransactionsList.Count == 0) await SearchTransactions();
            Transactions.Clear();
            Transactions.AddRange(TransactionsList);
            ShowNoTransactionsMessage = Transactions.Count == 0;
        }
        /// <summary>
        /// Refresh
        /// </summary>
        public async Task RefreshTransactions()
        {
            // Dropping the cache and offset first makes the reload start from the first page.
            TransactionsList.Clear();
            initLimitTransaction = 0;
            await SearchTransactions();
            Transactions.Clear();
            Transactions.AddRange(TransactionsList);
            ShowNoTransactionsMessage = Transactions.Count == 0;
            IsRefreshingTransactions = false;
        }


        private async Task ItemsTresholdReachedTransactions()
        {
            // Block stops overlapping threshold events from loading the same page twice.
            if (Block)
                return;
            Block = true;
            Transactions.AddRange(await SearchTransactions());
            ShowNoTransactionsMessage = Transactions.Count == 0;
            Block = false;
        }

        public async Task<List<TransactionPoint>> SearchTransactions()
        {
            if (initLimitTransaction == 0) ItemTresholdTrans = 1;
            var request = new GetMovementsRQ();
            // Each request gets its session from the token resource before it is sent.
            request.Session = await Rallanix.DynamicResources.TokenResource.Instance.CustomerArea();
            request.Pagination = new bravovan.Model.Pagination() 
            { InitLimit = initLimitTransaction, RowCount = SHIFT, Orders = new List<bravovan.Model.Order>() 
                { new bravovan.Model.Order() { ColumnName = "MOVEMENT_LOCAL_DATE", Criterial = false } } };
            GetMovementsRP response = await request.Send();
             
            // A non-correct answer shows the server's message and returns an empty page without
            // moving the offset, so the next threshold event requests that page again.
            if (response.AnswerCode != ClientCode.CORRECT)
            {
                ShowToastModal(AppResources.Movements, response.Message, Views.Template.ToastModal.Type.ERROR);
                return new List<TransactionPoint>();
            }
            initLimitTransaction += SHIFT;
            // The total is compared with the offset after the page. With 45 records the offset
            // goes 20, 40, 60, and paging stops after the third page because 45 < 60.
            if (response.Pagination.RecordsTotal < initLimitTransaction) ItemTresholdTrans = -1;
            List<TransactionPoint> trans = new List<TransactionPoint>();
            // The reply groups movements, and each inner movement becomes one row, kept in reply
            // order.
            foreach (var mov1 in response.Movements)
            {
                foreach (var mov in mov1.Movement)
                {
                    // Kind 7 movements are skipped here, because SearchRedeemPrize requests that
                    // kind separately.
                    if (mov.Kind == 7)
                    {
                    }
                    else
                    {
                        // PointCharge takes the movement's ChargedPoints and ChargedPoints takes
                        // its DischargedPoints, both cast to int.
                        var tran = new TransactionPoint()
                        {
                            PointCharge = (int)mov.ChargedPoints,
                            ChargedPoints = (int)mov.DischargedPoints,
                            Date = mov.LocalTime,
                            Description = mov.MovementDescription
                        };
                        trans.Add(tran);
                    }
                }
            }
            TransactionsList.AddRange(trans);
            return trans;
        }

        /// <summary>
        /// Search RedeemPrize
        /// </summary>
        public async Task InitRedeemPrize()
        {
            if (PointsRedeemedList.Count == 0) await SearchRedeemPrize();
            PointsRedeemed.Clear();
            PointsRedeemed.AddRange(PointsRedeemedList);
            ShowNoPoinstChangedMessage = PointsRedeemed.Count == 0;
        }
        public async Task RefreshRedeemPrize()
        {
            PointsRedeemedList.Clear();
            initLimitRedeemed = 0;
            await SearchRedeemPrize();
            PointsRedeemed.Clear();
            PointsRedeemed.AddRange(PointsRedeemedList);
            ShowNoPoinstChangedMessage = PointsRedeemed.Count == 0;
            IsRefreshingRedeemPoints = false;
        }


        private async Task ItemsTresholdReachedRedeem()
        {
            if (Block)
                return;
            Block = true;
            PointsRedeemed.AddRange(await SearchRedeemPrize());
            ShowNoPoinstChangedMessage = PointsRedeemed.Count == 0;
            Block = false;
        }

        public async Task<List<RedeemPrize>> SearchRedeemPrize()
        {
            if (initLimitRedeemed == 0) ItemTresholdRedeem = 1;
            var request = new GetMovementsRQ();
            request.Session = await Rallanix.DynamicResources.TokenResource.Instance.CustomerArea();
            // Kind 7 limits this request to the movements that the transactions list leaves out.
            request.Kind = 7;
            request.Pagination = new bravovan.Model.Pagination()
            {
                InitLimit = initLimitRedeemed,
                RowCount = SHIFT,
                Orders = new List<bravovan.Model.Order>() { new bravovan.Model.Order() { ColumnName = "MOVEMENT_LOCAL_DATE", Criterial = false } }
            };
            GetMovementsRP response = await request.Send();

            List<RedeemPrize> prizes = new List<RedeemPrize>();
            // On any other answer code no message is shown and an empty page is returned. The
            // offset stays put, so the same page is requested next time.
            if (response.AnswerCode == ClientCode.CORRECT)
            {
                initLimitRedeemed += SHIFT;
                if (response.Pagination.RecordsTotal < initLimitRedeemed) ItemTresholdRedeem = -1;
                foreach (var mov1 in response.Movements)
                {
                    foreach (var mov in mov1.Movement)
                    {
                        // Only the local time and the discharged points are kept, with the points
                        // cast to int.
                        var prize = new RedeemPrize()
                        {
                            Date = mov.LocalTime,
                            Points = (int)mov.DischargedPoints
                        };
                        prizes.Add(prize);
                    }
                }
            }
            // Each page, even an empty one, is appended to the cache that Init shows later.
            PointsRedeemedList.AddRange(prizes);
            return prizes;
        }
    }
}
