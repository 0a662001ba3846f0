/*
 * Wraps a time picker with a title label, a required marker and a required-message label, and
 * keeps them in step with bindable properties. Each property-changed callback casts the bindable
 * back to this view and pushes the new value into a named child control. Time flows both ways:
 * setting Time updates the picker, and the picker's ElementChanged event writes the picked time
 * back into Time. The ShowRequiredMessage callback reads the required marker's current visibility,
 * so it gives the expected result only after Field has been applied.
 */
using System;
using Rallanix.Control;
using Rallanix.Model.Entry;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.Template.Entry
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeFormView : ContentView
    {
        /// <summary>
        /// The colour only reaches the picker's border; the callback sets no other control's
        /// colour.
        /// </summary>
        public static BindableProperty FieldColorProperty = BindableProperty.Create(
            propertyName: "FieldColor",
            returnType: typeof(Color),
            declaringType: typeof(TimeFormView),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: FieldColorPropertyChanged);

        public Color FieldColor
        {
            get { return (Color)GetValue(FieldColorProperty); }
            set { SetValue(FieldColorProperty, value); }
        }

        public static BindableProperty FieldProperty = BindableProperty.Create(
            propertyName: "Field",
            returnType: typeof(TimeEntry),
            declaringType: typeof(TimeFormView),
            defaultValue: default(TimeEntry),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: FieldPropertyChanged);

        public TimeEntry Field
        {
            get { return (TimeEntry)GetValue(FieldProperty); }
            set { SetValue(FieldProperty, value); }
        }

        public static BindableProperty LabelTextProperty = BindableProperty.Create(
            propertyName: "LabelText",
            returnType: typeof(string),
            declaringType: typeof(TimeFormView),
            defaultValue: "",
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: LabelTextPropertyChanged);

        public string LabelText
        {
            get { return (string)GetValue(LabelTextProperty); }
            set { SetValue(LabelTextProperty, value); }
        }

        public static BindableProperty ShowRequiredMessageProperty = BindableProperty.Create(
            propertyName: "ShowRequiredMessage",
            returnType: typeof(bool),
            declaringType: typeof(TimeFormView),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: ShowRequiredMessageChangedProperty);

        public bool ShowRequiredMessage
        {
            get { return (bool)GetValue(ShowRequiredMessageProperty); }
            set { SetValue(ShowRequiredMessageProperty, value); }
        }

        /// <summary>
        /// TwoWay means a time picked in the control flows back to the bound source without extra
        /// wiring.
        /// </summary>
        public static BindableProperty TimeProperty = BindableProperty.Create(
            propertyName: nameof(Time),
            returnType: typeof(TimeSpan),
            declaringType: typeof(TimeFormView),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: TimePropertyChanged);

        public TimeSpan Time
        {
            get { return (TimeSpan)GetValue(TimeProperty); }
            set { SetValue(TimeProperty, value); }
        }

        public TimeFormView()
        {
            InitializeComponent();
            // The subscription has to come after InitializeComponent, because timePicker only
            // exists once the XAML has been loaded.
            timePicker.ElementChanged += TimeChanged;
        }

        private static void FieldColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var slider = (TimeFormView)bindable;
            slider.timePicker.BorderColor = (Color)newValue;
        }


        private static void FieldPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var slider = (TimeFormView)bindable;
            var fieldSelected = (TimeEntry)newValue;
            // Field and LabelText both write title.Text, so whichever of them changed last decides
            // the title.
            slider.title.Text = fieldSelected.Label;
            slider.required.IsVisible = fieldSelected.Required;
        }

        private static void LabelTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var slider = (TimeFormView)bindable;
            slider.title.Text = newValue.ToString();
        }

        private static void ShowRequiredMessageChangedProperty(BindableObject bindable, object oldValue, object newValue)
        {
            var slider = (TimeFormView)bindable;
            // The message appears only when the field is required and the flag is true; for
            // example, with Required false it stays hidden even if the flag is true. It is not
            // recomputed when Field changes later.
            slider.requiredMessage.IsVisible = slider.required.IsVisible && (bool)newValue;
        }

        private static void TimePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var slider = (TimeFormView)bindable;
            // This runs both for outside assignments and for the value TimeChanged writes, which
            // then hands the same time back to the picker.
            slider.timePicker.Time = (TimeSpan)newValue;
        }

        private void TimeChanged(object sender, RoundedTimePicker.ChangeElementArgs e)
        {
            // Setting the property through SetValue raises change notification, so a TwoWay
            // binding receives the picked time.
            Time = e.Time;
        }
    }
}
