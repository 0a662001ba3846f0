using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.Template
{
    /// <summary>
    /// Row of a prize not yet delivered (a Model.PrizeStatus.ProductStatus).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrizeInTransitView : ContentView
    {
        public PrizeInTransitView()
        {
            InitializeComponent();
        }
    }
}
