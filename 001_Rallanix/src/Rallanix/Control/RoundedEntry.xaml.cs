/*
 * Wraps an entry inside a frame as a reusable view. Bindable properties hold the public values,
 * and their change callbacks copy each new value onto the frame, entry or countryCode elements
 * created by InitializeComponent. Text flows both ways: the constructor also listens to the entry
 * and writes its text back into TextProperty, so a TwoWay binding sees what the user types.
 * Keyboard, IsPassword and SMSCode have no bindable storage and read and write the entry directly.
 */
using Xamarin.Forms;

namespace Rallanix.Control
{
    public partial class RoundedEntry : ContentView
    {
        /// <summary>
        /// Defaults to an empty string; a null value is passed to the entry as null.
        /// </summary>
        public static BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string),
            typeof(RoundedEntry), "", BindingMode.OneWay, null, PlaceholderPropertyChanged);

        public static BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color),
            typeof(RoundedEntry), null, BindingMode.OneWay, null, BorderColorPropertyChanged);

        /// <summary>
        /// The callback wired here writes the value to the entry's PlaceholderColor. The Gray
        /// default stays only in this property until a value is set, because the callback runs on
        /// changes, not when the property is created.
        /// </summary>
        public static BindableProperty PlaceholderColorProperty = BindableProperty.Create(nameof(PlaceholderColor), typeof(Color),
            typeof(RoundedEntry), Color.Gray, BindingMode.OneWay, null, BackgroundColorPropertyChanged);

        /// <summary>
        /// The callback sends this value to the frame's background, not to the view's own, and the
        /// Black default reaches the frame only after a value is set.
        /// </summary>
        public static BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color),
            typeof(RoundedEntry), Color.Black, BindingMode.OneWay, null, BackgroundPropertyChanged);

        /// <summary>
        /// TwoWay lets a binding receive the text that EntryPropertyChanged pushes back from the
        /// entry.
        /// </summary>
        public static BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string),
           typeof(RoundedEntry), null, BindingMode.TwoWay, null, TextChangedProperty);

        private static void PlaceholderPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (RoundedEntry)bindable;
            // The null-conditional call keeps a null value from throwing, so the entry gets null.
            control.entry.Placeholder = newValue?.ToString();
        }

        private static void BorderColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (RoundedEntry)bindable;
            // One color drives the frame border, the entry tint and the countryCode text, so the
            // three always change together.
            control.frame.BorderColor = (Color)newValue;
            control.entry.TintColor = (Color)newValue;
            control.countryCode.TextColor = (Color)newValue;
        }

        private static void BackgroundColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (RoundedEntry)bindable;
            control.entry.PlaceholderColor = (Color)newValue;
        }
        private static void BackgroundPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (RoundedEntry)bindable;
            control.frame.BackgroundColor = (Color)newValue;
        }

        private static void TextChangedProperty(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (RoundedEntry)bindable;
            control.entry.Text = (string)newValue;
        }

        public RoundedEntry()
        {
            InitializeComponent();

            // The subscription must follow InitializeComponent, since entry exists only after it.
            // Without it, typing would never reach Text.
            entry.PropertyChanged += EntryPropertyChanged;
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public Color PlaceholderColor
        {
            get => (Color)GetValue(PlaceholderColorProperty);
            set => SetValue(PlaceholderColorProperty, value);
        }

        public Color BackgroundColor
        {
            get => (Color)GetValue(BackgroundColorProperty);
            set => SetValue(BackgroundColorProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
        void EntryPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // For example, the user types "12": Text becomes "12", and TextChangedProperty writes
            // "12" back to the entry. The entry already holds that value, so no further change is
            // raised and the loop ends.
            if (e.PropertyName == Entry.TextProperty.PropertyName)
                Text = ((Entry)sender).Text;
        }

        public Keyboard Keyboard
        {
            get { return entry.Keyboard; }
            set
            {
                // Only Telephone shows countryCode. Any other value leaves its visibility as it
                // was.
                if(Keyboard.Telephone == value)
                {
                    this.countryCode.IsVisible = true;
                }
                entry.Keyboard = value;
            }
        }

        public bool IsPassword
        {
            get
            {
                return entry.IsPassword;
            }
            set
            {
                entry.IsPassword = value;
            }
        }

        /// <summary>
        /// Exposes the inner entry so callers can reach members that are not forwarded here.
        /// </summary>
        public EntryPlus Entry1
        {
            get { return entry; }
        }

        public bool SMSCode
        {
            get { return entry.SmsCode; }
            set { entry.SmsCode = value; }
        }
    }
}
