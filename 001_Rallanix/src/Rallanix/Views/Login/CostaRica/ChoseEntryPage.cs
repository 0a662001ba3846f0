/*
 * Costa Rica ChoseEntryPage with an empty constructor, which keeps all base page behavior.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.Login.CostaRica
{
    public class ChoseEntryPage : Rallanix.Views.Login.ChoseEntryPage
    {
        public ChoseEntryPage()
        {
        }
    }
}
