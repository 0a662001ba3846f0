/*
 * Wraps page content in a shared layout with an optional points indicator and an internet-required
 * panel. Body reads and writes the inner content host. Visibility changes only when
 * CheckConnectivity is called.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseLayout : ContentView
    {

        public BaseLayout()
        {
            InitializeComponent();
            // The points indicator starts hidden until ShowPoints is set to true.
            pointsIndicator.IsVisible = false;
        }
        
        public View Body
        {
            get { return BodyContent.Content; }
            set { BodyContent.Content = value; }
        }

        public bool ShowPoints {
            get { return pointsIndicator.IsVisible; }
            set { pointsIndicator.IsVisible = value; }
        }

        public void CheckConnectivity() {
            NetworkAccess current = Connectivity.NetworkAccess;

            // Any state other than full Internet, such as ConstrainedInternet or Local, hides the
            // body and shows the notice.
            if (current != NetworkAccess.Internet)
            {
                BodyContent.IsVisible = false;
                internetRequired.IsVisible = true;
            }
            else {
                BodyContent.IsVisible = true;
                internetRequired.IsVisible = false;
            }
        }
    }
}
