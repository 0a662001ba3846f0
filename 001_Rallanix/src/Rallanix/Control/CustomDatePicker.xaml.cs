/*
 * Wraps a date picker in a frame so it can be bound to a date that may be unset, with colour and
 * min/max values passed through to the inner frame and picker. While Date is null the picker shows
 * placeholder text from the app resources instead of a date. Once Date holds a value the picker
 * shows it as day/month/year. A picked date, or the picker losing focus while Date is still null,
 * flows through datePicker_DateSelected into Date and then out through ElementChanged.
 */
using Rallanix.Resx;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomDatePicker : ContentView
    {
        #region Declarations
        /// <summary>
        /// A new value is applied in BorderColorPropertyChanged to both the frame border and the
        /// picker's text colour.
        /// </summary>
        public static BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CustomDatePicker), null, BindingMode.TwoWay, propertyChanged: BorderColorPropertyChanged);
        public static BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(CustomDatePicker),Color.Black, BindingMode.TwoWay, propertyChanged: BackgroundPropertyChanged);
        /// <summary>
        /// The maximum and minimum are copied to the inner picker as they come, with no check that
        /// one lies before the other.
        /// </summary>
        public static BindableProperty MaximumDateProperty = BindableProperty.Create(nameof(MaximumDate), typeof(DateTime), typeof(CustomDatePicker), null, BindingMode.TwoWay, propertyChanged: MaximumDatePropertyChanged);
        public static BindableProperty MinimumDateProperty = BindableProperty.Create(nameof(MinimumDate), typeof(DateTime), typeof(CustomDatePicker), null, BindingMode.TwoWay, propertyChanged: MinimumDatePropertyChanged);
        /// <summary>
        /// The date is nullable so that "nothing chosen" is kept apart from a real date, and null
        /// is the default.
        /// </summary>
        public static BindableProperty DateProperty = BindableProperty.Create(nameof(Date), typeof(DateTime?), typeof(CustomDatePicker), null, BindingMode.TwoWay, propertyChanged: DatePropertyChanged);
        #endregion Declarations
        public CustomDatePicker()
        {
            InitializeComponent();
            // Starting with the placeholder format makes an empty control show a prompt rather
            // than the picker's own default date.
            datePicker.Format = AppResources.DatePickerSelect;
            // With no date chosen yet, closing the picker takes the date it holds, since
            // DateSelected is not raised when that date is left as it is.
            datePicker.Unfocused += (s, e) =>
            {
                if (Date == null)
                    datePicker_DateSelected(datePicker, new DateChangedEventArgs(datePicker.Date, datePicker.Date));
            };
        }

        #region Events
        /// <summary>
        /// Raised from datePicker_DateSelected and carries the value Date holds after it has been
        /// written.
        /// </summary>
        public event EventHandler<ChangeElementArgs> ElementChanged;
        #region BorderColor
        /// <summary>
        /// Event data for ElementChanged, and null is a possible value for Date.
        /// </summary>
        public class ChangeElementArgs : EventArgs
        {
            public DateTime? Date { get; set; }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }
        #endregion BorderColor
        /// <summary>
        /// Border and text share one colour, so setting BorderColor also recolours the shown date.
        /// </summary>
        static void BorderColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CustomDatePicker)bindable;
            control.frame.BorderColor = (Color)newValue;
            control.datePicker.TextColor= (Color)newValue;
        }

        #region BackgroundColor
        public Color BackgroundColor
        {
            get { return (Color)GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }
        #endregion BackgroundColor
        static void BackgroundPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CustomDatePicker)bindable;
            control.frame.BackgroundColor = (Color)newValue;
        }
        #region MaximumDate
        public DateTime MaximumDate
        {
            get { return (DateTime)GetValue(MaximumDateProperty); }
            set { SetValue(MaximumDateProperty, value); }
        }
        #endregion MaximumDate
        static void MaximumDatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CustomDatePicker)bindable;
            control.datePicker.MaximumDate = (DateTime)newValue;
        }
        #region MinimumDate
        public DateTime MinimumDate
        {
            get { return (DateTime)GetValue(MinimumDateProperty); }
            set { SetValue(MinimumDateProperty, value); }
        }
        #endregion MinimumDate
        static void MinimumDatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CustomDatePicker)bindable;
            control.datePicker.MinimumDate = (DateTime)newValue;
        }
        #region Date
        public DateTime? Date
        {
            get { return (DateTime?)GetValue(DateProperty); }
            set { SetValue(DateProperty, value); }
        }
        #endregion Date
        /// <summary>
        /// Runs when the bound value differs from the previous one. It keeps the picker's format
        /// and shown date in step with Date.
        /// </summary>
        static void DatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CustomDatePicker)bindable;
            // A value switches to a fixed two-digit day, two-digit month and four-digit year
            // format and is copied into the picker. On null only the placeholder format comes
            // back, and the picker keeps its last date, so reopening it starts from there.
            if (control.Date != null)
            {
                control.datePicker.Format = "dd/MM/yyyy";
                control.datePicker.Date =  control.Date.Value;
            }
            else
                control.datePicker.Format = AppResources.DatePickerSelect;
        }

        #endregion Events

        /// <summary>
        /// Handles a picked date and also the Unfocused fallback. Writing Date runs
        /// DatePropertyChanged, which swaps the placeholder for the date format. The picker already
        /// holds e.NewDate, so copying it back does not change the picker. Listeners are told only
        /// after Date and the display are updated.
        /// </summary>
        private void datePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            Date = e.NewDate;
            ElementChanged?.Invoke(this, new ChangeElementArgs { Date = Date });
        }
    }
}
