/*
 * Drives a shared success screen for several flows. Assigning the string TypeRequest parses it
 * into Type. SetMessages then fills the title, description and image, and may change the route
 * that GoToMain returns to. PointsRequest formats the accumulated-points message. GoToMain pops to
 * the root when there is no active session. Otherwise it trims the Shell navigation stack down to
 * its bottom and top pages, then navigates to the chosen route, which defaults to "//home".
 */
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    public class SuccessViewModel : BaseViewModel
    {
        #region Contructor

        public SuccessViewModel()
        {
            GoToMainCommand = new Command(GoToMain);
        }

        #endregion Constructor

        #region Enums
        public enum Type { 
            PRIZE, 
            REGISTER, 
            REGISTER_SALE, 
            UPDATE_PROFILE, 
            UPDATE_PASSWORD, 
            REGISTER_LOGIN, 
            REGISTER_TICKET
        }
        #endregion
        #region Properties
        private string _title;

        public string Title
        {
            get { return _title; }
            set {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        private string _image;

        public string Image
        {
            get { return _image; }
            set {
                _image = value;
                OnPropertyChanged(nameof(Image));
            }
        }

        private bool _animated = false;

        public bool Animated
        {
            get { return _animated; }
            set {
                _animated = value;
                OnPropertyChanged(nameof(Animated));
            }
        }

        /// <summary>
        /// This route is used by GoToMain. Only the PRIZE, REGISTER_LOGIN, UPDATE_PROFILE and
        /// UPDATE_PASSWORD cases overwrite it.
        /// </summary>
        private string goToString { get; set; } = "//home";
        private string _description;

        public string Description
        {
            get { return _description; }
            set {
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }
        private string _messageWithColor;

        public string MessageWithColor
        {
            get { return _messageWithColor; }
            set {
                _messageWithColor = value;
                OnPropertyChanged(nameof(MessageWithColor));
            }
        }
        private string _pointsMessage;

        public string PointsMessage
        {
            get { return _pointsMessage; }
            set {
                _pointsMessage = value;
                OnPropertyChanged(nameof(PointsMessage));
            }
        }
        #endregion Properties

        #region Command
        public ICommand GoToMainCommand { get; }

        #endregion Command

        #region Methods
        private Type TypeView { get; set; }

        private async void GoToMain()
        {
            // Without a session, the screen returns via the view model's own Navigation instead of
            // through Shell routing.
            if(!Session.Principal.Session)
            {
                await Navigation.PopToRootAsync();
                return;
            }

            INavigation _navigation = Shell.Current.Navigation;
            // n is fixed at Count - 1 before the loop starts, so the loop removes Count - 2 pages,
            // each time the page just below the top. Example: with five pages, n = 4 and i runs
            // from 1 to 3. Three removals leave the root and the current page. With one or two
            // pages, nothing is removed.
            for (int n = _navigation.NavigationStack.Count - 1, i = 1; i < n; i++)
            {
                _navigation.RemovePage(_navigation.NavigationStack[_navigation.NavigationStack.Count - 2]);
            }
            // The trimmed stack means the route is reached from just the root and this page.
            await Shell.Current.GoToAsync(goToString);  
        }

        public string TypeRequest
        {
            set {
                Type typeView;
                // The return value is ignored. When parsing fails, typeView keeps default(Type),
                // which is PRIZE, the first member. An unrecognized string therefore shows the
                // prize messages and the prize-status route. This overload compares names
                // case-sensitively.
                Enum.TryParse(value, out typeView);
                // Messages and the route are set before TypeView is stored. TypeView itself is
                // only recorded here.
                SetMessages(typeView);
                TypeView = typeView;
            }
        }

        public int PointsRequest
        {
            set
            {
                // The received value is inserted into the AccumuledPoints resource format string.
                PointsMessage = string.Format(Resx.AppResources.AccumuledPoints, value);
            }
        }

        public void SetMessages(Type type)
        {
            switch (type)
            {
                case Type.PRIZE:
                    Title = Resx.AppResources.Congratulations;
                    Description = Resx.AppResources.ContactYou;
                    // A granted prize returns the user to the prize-status page under the account
                    // tab instead of home.
                    goToString = "//home/MyAccountPage/prize_status";
                    Image = "gift_box.gif";
                    break;
                case Type.REGISTER:
                    Title = Resx.AppResources.RegisterSuccess;
                    Description = Resx.AppResources.RegisterSuccessMessage;
                    Image = "ico_registro_exitoso.png";
                    break;
                case Type.REGISTER_LOGIN:
                    Title = Resx.AppResources.RegisterSuccess;
                    Description = Resx.AppResources.RegisterSuccessMessage;
                    // Registration from the login flow routes back to the login page instead of
                    // home.
                    goToString = "//login";
                    Image = "ico_registro_exitoso.png";
                    break;
                case Type.REGISTER_SALE:
                    Title = Resx.AppResources.SaleSuccess;
                    Description = Resx.AppResources.RegisteredSale;
                    Image = "ico_registro_exitoso.png";
                    break;
                case Type.UPDATE_PROFILE:
                    Title = Resx.AppResources.UpdateSuccess;
                    Description = Resx.AppResources.EditedProfile;
                    Image = "ico_registro_exitoso.png";
                    // When the customer's category is in the configured seller categories, the
                    // user returns to the seller account page; otherwise they return to the
                    // standard account page.
                    goToString = Configuration.Configuration.Instance.CategorySeller.Contains(Model.Profile.CustomerProfile.Instance.Category) ? "//home/my_account_seller" : "//home/MyAccountPage";
                    break;
                case Type.UPDATE_PASSWORD:
                    Title = Resx.AppResources.SuccessPasswordChange;
                    Description = Resx.AppResources.PasswordChanged;
                    Image = "ico_recuperacion_contrasena.png";
                    goToString = Configuration.Configuration.Instance.CategorySeller.Contains(Model.Profile.CustomerProfile.Instance.Category) ? "//home/my_account_seller" : "//home/MyAccountPage";
                    break;
                case Type.REGISTER_TICKET:
                    Title = Resx.AppResources.RegisterTicket;
                    Description = Resx.AppResources.RegisterTicketMessage;
                    Image = "ico_registro_exitoso.png";
                    break;
            }
        }
        #endregion
    }
}
