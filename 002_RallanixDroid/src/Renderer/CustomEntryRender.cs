/*
 * Renders Entry controls on Android with no native background or padding, a fixed text size of 18
 * and text colored by the EntryPlus TintColor.
 */
using Android.Content;
using Rallanix.Control;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Application = Android.App.Application;

namespace Rallanix.Droid.Renderer
{
    public class CustomEntryRender : EntryRenderer
    {
        private Context localContext;

        public CustomEntryRender(Context context) : base(context)
        {
            localContext = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                // Clearing the native background removes Android's default underline, and zero
                // padding keeps the text flush with the control's edges.
                Control.SetBackground(null);
                Control.SetTextColor(((EntryPlus)e.NewElement).TintColor.ToAndroid());
                Control.TextSize = 18f;
                Control.SetPadding(0, 0, 0, 0);
            }
        }
    }
}
