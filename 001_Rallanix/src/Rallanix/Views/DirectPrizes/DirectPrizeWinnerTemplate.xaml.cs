/*
 * Code-behind for a reusable view whose layout lives in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.DirectPrizes
{
    public partial class DirectPrizeWinnerTemplate : ContentView
    {
        public DirectPrizeWinnerTemplate()
        {
            // Builds the child controls declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
