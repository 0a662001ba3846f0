/*
 * Shows a framed date picker bound to an optional date. Colours and date limits are passed through
 * to the inner frame and picker. While Date is null the picker shows placeholder text from the app
 * resources. Once a value arrives, the picker shows it with a day, an abbreviated month name and a
 * year joined by dashes. A date picked by the user, or the date the picker holds when it loses
 * focus with Date still null, goes through datePicker_DateSelected into Date, which updates the
 * display, and is then reported through ElementChanged.
 */
using Rallanix.Resx;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RoundedDatePicker : ContentView
    {
        public RoundedDatePicker()
        {
            InitializeComponent();
            // This keeps the picker showing a prompt, not its own default date, until Date
            // receives a value.
            datePicker.Format = AppResources.PickerSelect;
            // With no date chosen yet, closing the picker takes the date it holds, since
            // DateSelected is not raised when that date is left as it is.
            datePicker.Unfocused += (s, e) =>
            {
                if (Date == null)
                    datePicker_DateSelected(datePicker, new DateChangedEventArgs(datePicker.Date, datePicker.Date));
            };
        }

        /// <summary>
        /// Raised from datePicker_DateSelected with the value Date holds after the selection was
        /// stored.
        /// </summary>
        public event EventHandler<ChangeElementArgs> ElementChanged;

        /// <summary>
        /// Event data for ElementChanged, and Date may be null.
        /// </summary>
        public class ChangeElementArgs : EventArgs
        {
            public DateTime? Date { get; set; }
        }

        /// <summary>
        /// The positional null fills the validation slot, so BorderColorPropertyChanged lands in
        /// the property-changed slot.
        /// </summary>
        public static BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor),
            typeof(Color),
            typeof(RoundedDatePicker),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            null,
            BorderColorPropertyChanged);

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        /// <summary>
        /// One colour drives both the frame border and the date text.
        /// </summary>
        static void BorderColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (RoundedDatePicker)bindable;
            control.frame.BorderColor = (Color)newValue;
            control.datePicker.TextColor = (Color)newValue;
        }

        /// <summary>
        /// Black is the default, and changes are copied only to the frame's background.
        /// </summary>
        public static BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor),
            typeof(Color),
            typeof(RoundedDatePicker),
            defaultValue: Color.Black,
            defaultBindingMode: BindingMode.TwoWay,
            null,
            BackgroundPropertyChanged);

        public Color BackgroundColor
        {
            get { return (Color)GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }

        static void BackgroundPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (RoundedDatePicker)bindable;
            control.frame.BackgroundColor = (Color)newValue;
        }

        /// <summary>
        /// The value is handed to the inner picker's MaximumDate by MaximumDatePropertyChanged.
        /// </summary>
        public static BindableProperty MaximumDateProperty = BindableProperty.Create(propertyName: nameof(MaximumDate),
             returnType: typeof(DateTime),
             declaringType: typeof(RoundedDatePicker),
             defaultValue: default(DateTime?),
             defaultBindingMode: BindingMode.TwoWay,
             propertyChanged: MaximumDatePropertyChanged);

        public DateTime MaximumDate
        {
            get { return (DateTime)GetValue(MaximumDateProperty); }
            set { SetValue(MaximumDateProperty, value); }
        }

        private static void MaximumDatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (RoundedDatePicker)bindable;
            control.datePicker.MaximumDate = (DateTime)newValue;
        }

        /// <summary>
        /// The value is handed to the inner picker's MinimumDate by MinimumDatePropertyChanged,
        /// with no check against the maximum.
        /// </summary>
        public static BindableProperty MinimumDateProperty = BindableProperty.Create(propertyName: nameof(MinimumDate),
            returnType: typeof(DateTime),
            declaringType: typeof(RoundedDatePicker),
            defaultValue: default(DateTime?),
            defaultBindingMode: BindingMode.TwoWay, propertyChanged: MinimumDatePropertyChanged);

        public DateTime MinimumDate
        {
            get { return (DateTime)GetValue(MinimumDateProperty); }
            set { SetValue(MinimumDateProperty, value); }
        }

        private static void MinimumDatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (RoundedDatePicker)bindable;
            control.datePicker.MinimumDate = (DateTime)newValue;
        }

        /// <summary>
        /// Null is the default and means no date has been chosen, which leaves the placeholder
        /// format set in the constructor in place.
        /// </summary>
        public static BindableProperty DateProperty = BindableProperty.Create(propertyName: nameof(Date),
            returnType: typeof(DateTime?),
            declaringType: typeof(RoundedDatePicker),
            defaultValue: default(DateTime?),
            defaultBindingMode: BindingMode.TwoWay, propertyChanged: DatePropertyChanged);

        public DateTime? Date
        {
            get { return (DateTime?)GetValue(DateProperty); }
            set { SetValue(DateProperty, value); }
        }

        /// <summary>
        /// Runs when Date changes to a different value, whether by binding, by code or by
        /// datePicker_DateSelected.
        /// </summary>
        private static void DatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (RoundedDatePicker)bindable;

            // With a value, the picker switches to a two-digit day, an abbreviated month name and
            // a four-digit year, and is moved to that date. With null, only the placeholder comes
            // back and the picker keeps its last date, so reopening it starts there.
            if (control.Date.HasValue)
            {
                control.datePicker.Format = "dd-MMM-yyyy";
                control.datePicker.Date = control.Date.Value;
            }
            else
            {
                control.datePicker.Format = AppResources.PickerSelect;
            }
        }

        /// <summary>
        /// Storing e.NewDate in Date runs DatePropertyChanged, which swaps the placeholder for the
        /// date format. The picker already holds that date, so copying it back does not change the
        /// picker. ElementChanged fires last, after the display matches the new value.
        /// </summary>
        private void datePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            Date = e.NewDate;
            ElementChanged?.Invoke(this, new ChangeElementArgs() { Date = Date });
        }
    }
}
