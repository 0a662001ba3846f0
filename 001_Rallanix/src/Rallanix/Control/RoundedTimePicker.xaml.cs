/*
 * Wraps a TimePicker in a frame and exposes bindable BorderColor, BackgroundColor and Time. Each
 * one pushes its new value into the frame or the picker. Time works both ways: setting Time copies
 * it into the picker, and a picker change copies it back to Time and raises ElementChanged. The
 * copies stop after one round because a bindable property calls its change callback only when the
 * value differs.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Control
{
    /// <summary>
    /// RoundedDatePicker's frame around a TimePicker: the time the user picks is copied to Time
    /// and raised as ElementChanged.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RoundedTimePicker : ContentView
    {
        public RoundedTimePicker()
        {
            InitializeComponent();
        }

        public event EventHandler<ChangeElementArgs> ElementChanged;

        public class ChangeElementArgs : EventArgs
        {
            public TimeSpan Time { get; set; }
        }

        /// <summary>
        /// The positional null fills the validate-value slot, so the last argument is the change
        /// callback. Defaults do not run that callback, so the frame keeps its XAML colour until a
        /// value is set.
        /// </summary>
        public static BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor),
            typeof(Color),
            typeof(RoundedTimePicker),
            defaultValue: Color.Default,
            defaultBindingMode: BindingMode.TwoWay,
            null,
            BorderColorPropertyChanged);

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        static void BorderColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (RoundedTimePicker)bindable;
            control.frame.BorderColor = (Color)newValue;
            // As in RoundedDatePicker, the text follows the border colour.
            control.timePicker.TextColor = (Color)newValue;
        }

        /// <summary>
        /// Through this property the colour goes to the frame; as with the border, the Black
        /// default is not pushed until a value is set.
        /// </summary>
        public static BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor),
            typeof(Color),
            typeof(RoundedTimePicker),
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
            var control = (RoundedTimePicker)bindable;
            control.frame.BackgroundColor = (Color)newValue;
        }

        public static BindableProperty TimeProperty = BindableProperty.Create(propertyName: nameof(Time),
            returnType: typeof(TimeSpan),
            declaringType: typeof(RoundedTimePicker),
            defaultValue: default(TimeSpan),
            defaultBindingMode: BindingMode.TwoWay, propertyChanged: TimePropertyChanged);

        public TimeSpan Time
        {
            get { return (TimeSpan)GetValue(TimeProperty); }
            set { SetValue(TimeProperty, value); }
        }

        private static void TimePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (RoundedTimePicker)bindable;
            // Assigning the picker's time runs timePicker_PropertyChanged, so ElementChanged is
            // also raised for a Time set by code or binding.
            control.timePicker.Time = (TimeSpan)newValue;
        }

        private void timePicker_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // TimePicker has no selected event; a change of its Time is the user's pick (or the
            // copy from Time above, which then finds the same value and stops).
            if (e.PropertyName != TimePicker.TimeProperty.PropertyName) return;
            // When this equals the current Time, SetValue raises no change, so TimePropertyChanged
            // does not run again.
            Time = timePicker.Time;
            ElementChanged?.Invoke(this, new ChangeElementArgs() { Time = Time });
        }
    }
}
