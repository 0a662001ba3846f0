/*
 * Shows a modal page that is its own binding context, so its markup can bind to three boolean
 * flags whose setters raise change notifications. On iOS it is presented over the full screen, and
 * both tap handlers close it by popping the modal stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
namespace Rallanix.Views.PrizeDeliveryInfo.Mexico
{
    public partial class WarningModalPage : ContentPage
    {
        bool _liverpool = false;

        public bool Liverpool
        {
            get => _liverpool;
            set
            {
                _liverpool = value;
                // Notification fires on every assignment, even an unchanged value, so bindings
                // refresh each time.
                OnPropertyChanged("Liverpool");
            }
        }

        bool _digital = false;

        public bool Digital
        {
            get => _digital;
            set
            {
                _digital = value;
                OnPropertyChanged("Digital");
            }
        }


        bool _physical = false;

        public bool Physical
        {
            get => _physical;
            set
            {
                _physical = value;
                OnPropertyChanged("Physical");
            }
        }

        public WarningModalPage()
        {
            InitializeComponent();
            // OverFullScreen keeps the presenting page's view in place beneath this one on iOS.
            this.On<iOS>().SetModalPresentationStyle(UIModalPresentationStyle.OverFullScreen);
            BindingContext = this;
        }

        private async void Close_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        /// <summary>
        /// Same effect as Close_Tapped, so either gesture dismisses the page.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }
    }
}
