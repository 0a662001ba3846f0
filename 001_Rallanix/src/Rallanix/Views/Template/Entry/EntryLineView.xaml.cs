/*
 * Wraps one text entry with a title, a required marker, an optional country-code prefix and a
 * validation message, and exposes them as bindable properties. Each property's change callback
 * pushes the new value straight into the named child controls. Assigning Field configures the
 * whole line from a model entry: label, required flag, placeholder, a keyboard chosen from the
 * entry's type name, an input mask, and validation when the entry loses focus. Text is kept in
 * step both ways: its callback writes bound values into the entry, and the entry's own text
 * changes are copied back into Text.
 */
using System;
using Rallanix.Behaviors;
using Rallanix.Model.Entry;
using Rallanix.Resx;
using Xamarin.Forms;

namespace Rallanix.Views.Template.Entry
{
    public partial class EntryLineView : ContentView
    {
        public static BindableProperty FieldColorProperty = BindableProperty.Create("FieldColor", typeof(Color), typeof(EntryLineView), propertyChanged: FieldColorPropertyChanged, defaultBindingMode: BindingMode.OneWay);
        public static BindableProperty LabelColorProperty = BindableProperty.Create("LabelColor", typeof(Color), typeof(EntryLineView), propertyChanged: LabelColorPropertyChanged, defaultBindingMode: BindingMode.OneWay);
        public static BindableProperty AlertMessageColorProperty = BindableProperty.Create("AlertMessageColor", typeof(Color), typeof(EntryLineView), propertyChanged: AlertMessageColorPropertyChanged, defaultBindingMode: BindingMode.OneWay);
        public static BindableProperty PlaceholderProperty = BindableProperty.Create("Placeholder", typeof(string), typeof(EntryLineView), string.Empty, propertyChanged: PlaceholderPropertyChanged, defaultBindingMode: BindingMode.OneWay);
        public static BindableProperty FieldProperty = BindableProperty.Create("Field", typeof(BaseEntry), typeof(EntryLineView), propertyChanged: FieldPropertyChanged, defaultBindingMode: BindingMode.OneWay);
        public static BindableProperty ShowMessageProperty = BindableProperty.Create("ShowMessage", typeof(bool), typeof(EntryLineView), propertyChanged: ShowMessagePropertyChanged, defaultBindingMode: BindingMode.OneWay);
        /// <summary>
        /// Text is the only two-way property, because user typing flows back out through
        /// EntryPropertyChanged. The round trip from entry to Text and back to entry.Text stops
        /// because a bindable property raises no change when it is set to the value it already
        /// holds.
        /// </summary>
        public static BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(EntryLineView), propertyChanged: TextChangedProperty, defaultBindingMode: BindingMode.TwoWay);

        public BaseEntry _baseEntry;
        public EntryLineView()
        {
            InitializeComponent();

            // Subscribed after InitializeComponent, since the entry control exists only once the
            // XAML has been loaded.
            entry.PropertyChanged += EntryPropertyChanged;
        }

        public Color FieldColor
        {
            get { return (Color)GetValue(FieldColorProperty); }
            set { SetValue(FieldColorProperty, value); }
        }

        private static void FieldColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var s = (EntryLineView)bindable;
            // One color drives the typed text, the cursor tint and the border background, so the
            // border always matches the text.
            s.entry.TextColor = (Color)newValue;
            s.entry.TintColor = (Color)newValue;
            s.border.BackgroundColor = (Color)newValue;
        }
        
        public Color LabelColor
        {
            get { return (Color)GetValue(LabelColorProperty); }
            set { SetValue(LabelColorProperty, value); }
        }

        private static void LabelColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var s = (EntryLineView)bindable;
            s.title.TextColor = (Color)newValue;
        }
        
        public Color AlertMessageColor
        {
            get { return (Color)GetValue(AlertMessageColorProperty); }
            set { SetValue(AlertMessageColorProperty, value); }
        }

        private static void AlertMessageColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var s = (EntryLineView)bindable;
            s.alertLabel.TextColor = (Color)newValue;
        }

        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        private static void PlaceholderPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var s = (EntryLineView)bindable;
            // Assigning Field also writes entry.Placeholder, so whichever of the two is set last
            // decides what is shown.
            s.entry.Placeholder = newValue?.ToString();
        }

        public BaseEntry Field
        {
            get { return (BaseEntry)GetValue(FieldProperty); }
            set { SetValue(FieldProperty, value); }
        }

        private static void FieldPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var s = (EntryLineView)bindable;

            // The field's concrete type is only known at run time, so it is read through dynamic;
            // every assigned entry type must expose Label, Required, Placeholder, Mask and
            // Validate, or the binder throws here. Setting Field to null leaves the view as it was.
            if (newValue == null)
            {
                return;
            }
            dynamic baseEntry = newValue;

            s.title.Text = baseEntry.Label;
            s.required.IsVisible = baseEntry.Required;
            s.entry.Placeholder = baseEntry.Placeholder;
            // Matching uses a substring of the full type name, tried in order. For example,
            // Rallanix.Model.Entry.PhoneEntry fails the email and numeric tests and gets the
            // telephone keyboard with the country-code prefix. A type that matches none of the
            // names keeps whatever keyboard the entry already had.
            if (newValue.GetType().ToString().Contains("EmailEntry"))
            {
                s.entry.Keyboard = Keyboard.Email;
            }
            else if (newValue.GetType().ToString().Contains("CardEntry") ||
                newValue.GetType().ToString().Contains("NumberEntry") ||
                newValue.GetType().ToString().Contains("DoubleEntry") ||
                newValue.GetType().ToString().Contains("ZipCodeEntry"))
            {
                s.entry.Keyboard = Keyboard.Numeric;
            }
            else if (newValue.GetType().ToString().Contains("PhoneEntry"))
            {
                s.countryCode.Text = AppResources.CountryCodePhone;
                s.countryCode.IsVisible = true;
                s.entry.Keyboard = Keyboard.Telephone;
            }

            // Any earlier mask behavior is removed before the new field's mask is added, so
            // reassigning Field leaves only the current mask on the entry.
            for (int i = s.entry.Behaviors.Count - 1; i >= 0; i--)
            {
                if (s.entry.Behaviors[i] is MaskedBehavior)
                {
                    s.entry.Behaviors.RemoveAt(i);
                }
            }
            // A null Mask leaves the entry unmasked, since the loop above has already removed any
            // earlier mask behavior.
            if (baseEntry.Mask != null)
            {
                s.entry.Behaviors.Add(new MaskedBehavior
                {
                    Mask = baseEntry.Mask
                });
            }

            // The lambda captures the baseEntry of this call, so losing focus runs Validate on the
            // model that was assigned here.
            s.entry.Unfocused += (sender, e) =>
            {
                baseEntry.Validate();
            };
        }

        public bool ShowMessage
        {
            get { return (bool)GetValue(ShowMessageProperty); }
            set { SetValue(ShowMessageProperty, value); }
        }

        private static void ShowMessagePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var s = (EntryLineView)bindable;

            // The message text is copied from Field at the moment ShowMessage changes. If no Field
            // is set, the alert label's text becomes null.
            s.requiredMessage.IsVisible = (bool)newValue;
            s.alertLabel.Text = s.Field?.Message;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private static void TextChangedProperty(BindableObject bindable, object oldValue, object newValue)
        {
            var s = (EntryLineView)bindable;
            s.entry.Text = (string)newValue;
        }

        void EntryPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only text changes are copied back into Text. The sender is cast to EntryPlus, so the
            // XAML entry must be that control type or the cast throws.
            if (e.PropertyName == Control.RoundedEntry.TextProperty.PropertyName)
            {
                Text = ((Rallanix.Control.EntryPlus)sender).Text;
            }
        }

        /// <summary>
        /// A plain property that passes straight through to entry.SmsCode. It has no
        /// BindableProperty behind it, so it can be set in code or XAML but cannot be the target of
        /// a data binding.
        /// </summary>
        public bool SMSCode
        {
            get
            {
                return entry.SmsCode;
            }
            set
            {
                entry.SmsCode = value;
            }
        }
    }
}
