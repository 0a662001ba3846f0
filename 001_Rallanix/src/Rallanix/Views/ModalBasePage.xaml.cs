/*
 * Hosts caller-supplied content in BodyContent and, when CheckConnectivity runs, swaps it for the
 * internetRequired panel if internet access is missing.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalBasePage : ContentView
    {
        /// <summary>
        /// Forwards directly to BodyContent.Content, so assigning it replaces whatever view is
        /// hosted.
        /// </summary>
        public View Body 
        { 
            get { return BodyContent.Content; } 
            set { BodyContent.Content = value; } 
        }

        public ModalBasePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The state is read only when this is called, so callers must call it again to update
        /// visibility.
        /// </summary>
        public void CheckConnectivity()
        {
            var networkAccess = Connectivity.NetworkAccess;
            // Any other state, such as ConstrainedInternet or Local, counts as offline.
            if (networkAccess != NetworkAccess.Internet)
            {
                this.BodyContent.IsVisible = false;
                this.internetRequired.IsVisible = true;
            }
            else
            {
                this.BodyContent.IsVisible = true;
                this.internetRequired.IsVisible = false;
            }
        }
    }
}
