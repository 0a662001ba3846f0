/*
 * Backs the home screen. Init checks the session and profile, reloads the banner galleries, then
 * either pushes the terms modal or checks for delivered prizes awaiting review, and finally sets
 * the greeting. Static flags are shared by every instance: ModalAlreadyShowed keeps the banner
 * modal closed once dismissed, and SearchExchange is switched off briefly while opening the
 * direct-prize page. Retry restarts the session and runs Init again.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Rallanix.DynamicResources;
using Rallanix.Model.Main;
using Rallanix.Model.Profile;
using Rallanix.Resx;
using Rallanix.Session;
using Xamarin.Essentials;
using Xamarin.Forms;
using bravovan.BackOffice.Request;
using Rallanix.WSClient.CustomerArea.Request;

namespace Rallanix.ViewModels
{
    public class MainViewModel : BaseViewModel, WinnerPrizeProtocol
    {
        /// <summary>
        /// Shown until Init replaces it with the personalised greeting.
        /// </summary>
        private string _name = "¡Hola!";
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        private bool _showModal = true;
        public bool ShowModal
        {
            get { return _showModal; }
            set
            {
                _showModal = value;
                OnPropertyChanged("ShowModal");
            }
        }

        public ObservableCollection<string> Banners { get; set; } = new ObservableCollection<string>();
        public ObservableCollection<string> BannersModal { get; set; } = new ObservableCollection<string>();

        public ICommand GoToCommand { get; }
        public ICommand CloseModalCommand { get; }
        public ICommand GotoDirectPrizesCommand { get; }

        /// <summary>
        /// Static, so these flags outlive a single page instance and hold for the whole app run.
        /// </summary>
        public static bool ModalAlreadyShowed { get; set; } = false;
        public static bool PrizeAlreadyShowed { get; set; } = false;

        public static bool SearchExchange { get; set; } = true;
        bool _connectionError = false;

        public MainViewModel()
        {
            GoToCommand = new Command<string>(async (s) => await GoTo(s));
            CloseModalCommand = new Command(() => CloseModal());
            GotoDirectPrizesCommand = new Command(GoToDirectPrize);
            var rand = new Random();
            // Random.Next(1, 255) yields 1 to 254. This number is appended to each banner URL as
            // an img query value.
            randNumber = rand.Next(1, 255);
        }

        /// <summary>
        /// Removes every page between the root and the top page, then navigates. For the stack
        /// [root, A, B, C], cnt is 3, so the loop runs twice and removes B and then A, leaving
        /// [root, C].
        /// </summary>
        public async Task GoTo(string view)
        {
            Block = true;
            await Task.Delay(150);
            var _navigation = Shell.Current.Navigation;
            int cnt = _navigation.NavigationStack.Count - 1;
            for (int i = 1; i < cnt; i++)
            {
                _navigation.RemovePage(_navigation.NavigationStack[_navigation.NavigationStack.Count - 2]);
            }
            await Shell.Current.GoToAsync(view);
            Block = false;
        }

        public async Task Init()
        {
            // Without a session, the session is closed and nothing else runs.
            if (!Principal.Session)
            {
                await AppShellViewModel.Instance.CloseSession();
                return;
            }
            Block = true;
            // A missing profile name is treated as a failed load and shows the connection-error
            // state.
            if (CustomerProfile.Instance.Name == null)
            {
                ConnectionError = true;
                return;
            }
            ConnectionError = false;
            await SearchBanners();
            // The terms modal (it needs the galleries) opens while the customer's terms field is
            // missing or not "1"; its Accept pops it. Otherwise the pending reviews are looked for.
            var tycField = CustomerProfile.Instance.DynamicFields?.Find(it => it.Id == CustomerProfile.Instance.TyCId);
            if (tycField?.Value != "1")
            {
                if (Shell.Current.Navigation.ModalStack.Count == 0)
                    await Shell.Current.Navigation.PushModalAsync(new Views.TyCModalPage());
            }
            else if (SearchExchange)
                SearchExchangePrizes();
            // The greeting uses the text before the first space: "Ana María López" gives "Ana".
            string[] slitName = CustomerProfile.Instance.Name.Split(' ');
            Name = (slitName.Length > 0 ? string.Format(AppResources.HelloName, slitName[0])
                                       : AppResources.Hello) ?? "";
            Block = false;
        }

        /// <summary>
        /// The dynamic menu is registered again only when the session is restored. Init runs either
        /// way and closes the session if it is still missing.
        /// </summary>
        public async Task Retry()
        {
            bool session = await Principal.InitSession(false);
            if (session)
            {
                (Shell.Current as AppShell).RegisterDynamicMenu();
            }
            await Init();
        }

        public bool ConnectionError
        {
            get { return _connectionError; }
            set
            {
                _connectionError = value;
                OnPropertyChanged("ConnectionError");
            }
        }



        public void CloseModal()
        {
            ShowModal = false;
            // Static, so later instances in the same run also keep the banner modal hidden.
            ModalAlreadyShowed = true;
        }

        int randNumber = 0;
        /// <summary>
        /// Skips entirely when there is no username. The cached gallery is cleared first, so
        /// galleries are fetched again for the customer's category on each call.
        /// </summary>
        public async Task SearchBanners()
        {
            if (CustomerProfile.Instance.Username == null) return;

            GalleryHandler.Current.Gallery = null;

            if (GalleryHandler.Current.Gallery == null)
                await GalleryHandler.Current.SearchGalleriesOptions(CustomerProfile.Instance.Category);
            if (Banners.Count > 0)
            {
                Banners.Clear();
                BannersModal.Clear();
            }

            // Find returns null when no gallery has the configured id; a missing gallery is skipped
            // below.
            Gallery modalGallery = GalleryHandler.Current.Gallery?.response?.Find(it => it.GalleryId == Configuration.Configuration.Instance.BannerHomeModal);
            Gallery Gallery = GalleryHandler.Current.Gallery?.response?.Find(it => it.GalleryId == Configuration.Configuration.Instance.BannerHome);

            // A gallery is used only when its status is "SI" and it has a banner list.
            if (modalGallery?.GalleryBanners != null && modalGallery.GalleryStatus == "SI")
            {
                foreach (GalleryBanner g in modalGallery.GalleryBanners)
                {
                    BannersModal.Add(g.GalleryBannerImgURL);
                }
                // The modal shows only if it has banners and was not closed earlier in this run.
                ShowModal = BannersModal.Count > 0 ? !ModalAlreadyShowed : false;
            }
            if (Gallery?.GalleryBanners != null && Gallery.GalleryStatus == "SI")
            {
                // An empty home gallery gets one blank banner, so the list has a single entry
                // whose URL is just the query part.
                if (Gallery.GalleryBanners.Count == 0)
                    Gallery.GalleryBanners.Add(new GalleryBanner());
                foreach (GalleryBanner g in Gallery.GalleryBanners)
                {
                    Banners.Add($"{g.GalleryBannerImgURL}?img={randNumber}");
                }
            }
        }

        /// <summary>
        /// Skipped once the reviews modal has been closed, because ModalReviewsViewModel stores
        /// "ModalClosed" in Preferences. Otherwise it asks for prizes with pending reviews
        /// delivered in the last month and opens modal_reviews only when at least one comes back.
        /// </summary>
        public async void SearchExchangePrizes()
        {
            if (!Preferences.Get("ModalClosed", false))
            {
                var objRequest = new GetExchangePrizesRQ
                {
                    Session = await TokenResource.Instance.CustomerArea(),
                    DeliverDateFrom = DateTime.Now.AddMonths(-1),
                    DeliverDateTo = DateTime.Now,
                    PendingReviews = 1
                };
                var response = await objRequest.Send();
                if (response.Success && response.Prizes != null && response.Prizes.Count > 0)
                {
                    await Shell.Current.GoToAsync("modal_reviews");
                }
            }
        }

        /// <summary>
        /// SearchExchange stays off during navigation and for 500 ms after, so an Init run in that
        /// window does not open the reviews modal.
        /// </summary>
        public async void GoToDirectPrize()
        {
            SearchExchange = false;
            await Shell.Current.GoToAsync("direct_prize");
            await Task.Delay(500);
            SearchExchange = true;
        }
    }
}
