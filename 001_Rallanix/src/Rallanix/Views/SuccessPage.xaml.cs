using System.Globalization;
using Rallanix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
    /// <summary>
    /// Success screen; the type (a SuccessViewModel.Type name) and the points come from the
    /// object initializer or the route query "success?type=...&amp;points=...".
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [QueryProperty(nameof(Type), "type")]
    [QueryProperty(nameof(Points), "points")]
    public partial class SuccessPage : ContentPage
    {
        public SuccessViewModel ViewModel;

        private string _type;
        public string Type
        {
            get => _type;
            set
            {
                _type = value;
                ViewModel.TypeRequest = value;
            }
        }

        private string _points;
        public string Points
        {
            get => _points;
            set
            {
                _points = value;
                // The route carries the points as the server's number, possibly with decimals.
                if (double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out double points)
                    || double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out points))
                {
                    ViewModel.PointsRequest = (int)System.Math.Round(points);
                }
            }
        }

        public SuccessPage()
        {
            InitializeComponent();
            ViewModel = new SuccessViewModel();
            ViewModel.Navigation = Navigation;
            BindingContext = ViewModel;
        }
    }
}
