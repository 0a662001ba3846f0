/*
 * Makes a text span styled as an underlined blue link. Tapping the span passes its Url to
 * Xamarin.Essentials Launcher.OpenAsync.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Rallanix.Control
{
    public class HyperlinkSpan : Span
    {
        public static readonly BindableProperty UrlProperty = BindableProperty.Create("Url", typeof(String), typeof(HyperlinkSpan), null);

        public String Url
        {
            get { return (string)GetValue(UrlProperty); }
            set { SetValue(UrlProperty, value); }
        }

        public HyperlinkSpan()
        {
            TextDecorations = TextDecorations.Underline;
            TextColor = Color.Blue;
            GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(async () =>
                {
                    // Url is read when the tap happens, so a change made after construction still
                    // takes effect.
                    await Launcher.OpenAsync(Url);
                })
            });
        }
    }
}
