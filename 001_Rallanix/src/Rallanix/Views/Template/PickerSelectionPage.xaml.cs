/*
 * A modal page that shows a list of picker items and narrows it as the user types in a search
 * entry. ListComplete holds every item, and List is the displayed subset, refilled when the page
 * appears and on each text change. Closing pops the modal and calls protocol.EnableView, while
 * tapping an item pops it and then passes the item to protocol.SetSelected, so protocol must be
 * set first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rallanix.Model.Entry;
using Rallanix.Views.Template.Entry;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.Template
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickerSelectionPage : ContentPage
    {
        public List<IPickerObjectSelected> ListComplete { get; set; } = new List<IPickerObjectSelected>();
        public Extensions.RangeObservableCollection<IPickerObjectSelected> List { get; set; } = new Extensions.RangeObservableCollection<IPickerObjectSelected>();
        public PickerProtocol protocol;
        public PickerSelectionPage()
        {
            InitializeComponent();
            BindingContext = this;
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetModalPresentationStyle(UIModalPresentationStyle.OverFullScreen);
        }


        protected override bool OnBackButtonPressed()
        {
            Navigation.PopModalAsync();
            protocol.EnableView();
            // Returning true stops the default back navigation, because the modal was already
            // popped above.
            return true;
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            List.Clear();
            List.AddRange(ListComplete);
        }
        private async void Close_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
            protocol.EnableView();
        }
        private async void Selected_Tapped(object sender, EventArgs e)
        {
            var selected = (IPickerObjectSelected)((TappedEventArgs)e).Parameter;
            await Navigation.PopModalAsync();
            // The item is handed over only after the modal is gone plus 200 ms, and this path does
            // not call EnableView.
            await Task.Delay(200);
            protocol.SetSelected(selected);
        }

        private void ButtonClean_Clicked(object sender, EventArgs e)
        {
            // This raises TextChanged, and an empty text splits into one empty word that every
            // description contains, so the full list comes back.
            entry.Text = "";
        }

        private void entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            var text = entry.Text;
            if (text == null) return;
            var filter = ListComplete.FindAll(it =>
            {
                var isContains = true;
                // Every space-separated word must appear somewhere, ignoring case, so "red car"
                // matches "Car, Red" but not "Red bike".
                foreach (var x in text.Split(' ')) isContains &= it.PickerDescription.ToLower().Contains(x.ToLower());
                return isContains;
            });
            List.Clear();
            List.AddRange(filter);
        }
    }
}
