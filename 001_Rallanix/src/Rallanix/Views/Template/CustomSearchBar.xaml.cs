/*
 * A search field view that keeps its two-way bindable Text in step with the inner entry control.
 * Setting Text pushes the value into the entry. Edits in the entry are copied back into Text and
 * reported through TextChanged. FieldTextColor sets both the entry's text and tint colour. One
 * button clears the text, and the other raises CloseSearch for the host.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace Rallanix.Views.Template
{
    public partial class CustomSearchBar : ContentView
    {

        public static BindableProperty FieldTextColorProperty =
            BindableProperty.Create(nameof(FieldTextColor), typeof(Color), typeof(CustomSearchBar),
            null, BindingMode.OneWay, propertyChanged: FieldTextColorPropertyChanged);
        public static BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(CustomSearchBar),
            (string) default, BindingMode.TwoWay, propertyChanged: TextChangedProperty);



        public event EventHandler<TextChangeArgs> TextChanged;

        public class TextChangeArgs : EventArgs
        {
            public string Text
            {
                get; set;
            }
        }

        public Color FieldTextColor
        {
            get { return (Color)GetValue(FieldTextColorProperty); }
            set { SetValue(FieldTextColorProperty, value); }
        }

        private static void FieldTextColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var searchbar = (CustomSearchBar)bindable;
            searchbar.entry.TextColor = (Color)newValue;
            searchbar.entry.TintColor = (Color)newValue;

        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private static void TextChangedProperty(BindableObject bindable, object oldValue, object newValue)
        {
            var searchbar = (CustomSearchBar)bindable;
            // Runs when Text changes from outside, for example through a binding, and copies the
            // value into the entry.
            searchbar.entry.Text = (string)newValue;
        }
        public CustomSearchBar()
        {

            InitializeComponent();


            // Must follow InitializeComponent, because the entry only exists once the XAML is
            // loaded.
            entry.PropertyChanged += EntryPropertyChanged;
        }

        private void EntryPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Xamarin.Forms.Entry.TextProperty.PropertyName)
            {
                // Writing back a value equal to the current Text does not trigger the bindable
                // property's change callback again, so a Text-to-entry-to-Text round trip stops
                // here.
                this.Text = ((Xamarin.Forms.Entry)sender).Text;
                TextChanged?.Invoke(this, new TextChangeArgs { Text = ((Xamarin.Forms.Entry)sender).Text });
            }
        }

        public event EventHandler CloseSearch;

        private void ButtonClean_Clicked(object sender, EventArgs e)
        {
            // Clearing goes through Text, so the entry empties and TextChanged fires with an empty
            // string.
            Text = "";
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            CloseSearch?.Invoke(this, EventArgs.Empty);
        }
    }
}
