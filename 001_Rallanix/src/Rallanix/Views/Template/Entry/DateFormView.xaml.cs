/*
 * Builds a date-entry form field from a title, a required marker, a date picker, a warning label
 * and a tinted row. Bindable properties copy styling and date limits into those child controls
 * from their change callbacks. Picker changes travel the other way: the ElementChanged event
 * copies the picked date into Date, which writes it out to the bound source. Assigning a DateEntry
 * model sets the title and required marker and adds a handler that calls the model's Validate on
 * each picker change. ShowMessage toggles the warning and reads its text from the bound model at
 * that moment.
 */
using System;
using Rallanix.Control;
using Rallanix.Model.Entry;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.Template.Entry
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DateFormView : ContentView
    {
        public DateFormView()
        {
            InitializeComponent();

            // This runs after InitializeComponent because datePicker only exists once the XAML has
            // loaded. From then on, every picker change is copied into Date.
            datePicker.ElementChanged += DateSelectedChanged;
        }

        #region Color
        /// <summary>
        /// The change callback is the only link to the picker. FieldColor returns the stored value,
        /// not the border the picker currently draws.
        /// </summary>
        public static BindableProperty FieldColorProperty = BindableProperty.Create
            (
                "FieldColor",
                typeof(Color),
                typeof(DateFormView),
                null,
                BindingMode.TwoWay,
                null,
                new BindableProperty.BindingPropertyChangedDelegate(FieldColorPropertyChanged),
                null,
                null,
                null
            );
        public Color FieldColor
        {
            get { return (Color)GetValue(FieldColorProperty); }
            set { SetValue(FieldColorProperty, value); }
        }

        /// <summary>
        /// Copies the new value onto the picker border. The old value is not used.
        /// </summary>
        private static void FieldColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (DateFormView)bindable;
            control.datePicker.BorderColor = (Color)newValue;
        }
        #endregion
        //===================================================================
        #region FieldModel
        public static BindableProperty FieldProperty = BindableProperty.Create
            (
                "Field",
                typeof(DateEntry),
                typeof(DateFormView),
                null,
                BindingMode.TwoWay,
                null,
                new BindableProperty.BindingPropertyChangedDelegate(FieldPropertyChanged),
                null,
                null,
                null
            );
        /// <summary>
        /// The value is passed to the callback as dynamic, so the property is only typed as
        /// DateEntry at the CLR level.
        /// </summary>
        public DateEntry Field
        {
            get { return (DateEntry)GetValue(FieldProperty); }
            set { SetValue(FieldProperty, value); }
        }

        /// <summary>
        /// A null value returns early, so clearing Field leaves the previous title, required marker
        /// and picker handler in place.
        /// </summary>
        private static void FieldPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            DateFormView control = (DateFormView)bindable;
            if (newValue == null)
                return;
            // Label, Required and Validate are looked up at run time on the object's actual type.
            // Required must yield a bool because it is assigned to IsVisible.
            dynamic fieldModel = newValue;
            control.title.Text = fieldModel.Label;
            control.required.IsVisible = fieldModel.Required;
            // The lambda captures this model, so each picker change validates the model that was
            // bound when the handler was added. It does not look up Field again.
            control.datePicker.ElementChanged += (sender, e) =>
            {
                fieldModel.Validate();
            };
        }
        #endregion
        //===================================================================
        #region Label
        public static BindableProperty LabelTextProperty = BindableProperty.Create
            (
                "LabelText",
                typeof(string),
                typeof(DateFormView),
                string.Empty,
                BindingMode.TwoWay,
                null,
                new BindableProperty.BindingPropertyChangedDelegate(LabelTextPropertyChanged),
                null,
                null,
                null
            );
        /// <summary>
        /// The shown title follows whichever of LabelText and Field changed last, because both
        /// callbacks write title.Text.
        /// </summary>
        public string LabelText
        {
            get { return (string)GetValue(LabelTextProperty); }
            set { SetValue(LabelTextProperty, value); }
        }
        /// <summary>
        /// The default is string.Empty, so the callback only runs once a value is actually set.
        /// </summary>
        private static void LabelTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (DateFormView)bindable;
            control.title.Text = newValue.ToString();
        }
        #endregion
        //===================================================================
        #region LabelColor
        public static BindableProperty LabelColorProperty = BindableProperty.Create
            (
                "LabelColor",
                typeof(Color),
                typeof(DateFormView),
                null,
                BindingMode.TwoWay,
                null,
                new BindableProperty.BindingPropertyChangedDelegate(LabelColorPropertyChanged),
                null,
                null,
                null
            );
        public Color LabelColor
        {
            get { return (Color)GetValue(LabelColorProperty); }
            set { SetValue(LabelColorProperty, value); }
        }
        /// <summary>
        /// One color styles both the title and the required marker, so they always match.
        /// </summary>
        private static void LabelColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (DateFormView)bindable;
            control.required.TextColor = (Color)newValue;
            control.title.TextColor = (Color)newValue;
        }
        #endregion
        //===================================================================
        #region Maximum Date
        public static BindableProperty MaximumDateProperty = BindableProperty.Create
            (
                "MaximumDate",
                typeof(DateTime),
                typeof(DateFormView),
                null,
                BindingMode.TwoWay,
                null,
                new BindableProperty.BindingPropertyChangedDelegate(MaximumDatePropertyChanged),
                null,
                null,
                null
            );
        /// <summary>
        /// Forwarded to the picker as is. With MinimumDate, it bounds the dates the picker offers.
        /// </summary>
        public DateTime MaximumDate
        {
            get { return (DateTime)GetValue(MaximumDateProperty); }
            set { SetValue(MaximumDateProperty, value); }
        }

        /// <summary>
        /// Only changes reach the picker. Until MaximumDate is set, the picker keeps whatever limit
        /// the XAML gave it.
        /// </summary>
        private static void MaximumDatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (DateFormView)bindable;
            control.datePicker.MaximumDate = (DateTime)newValue;
        }
        #endregion
        //===================================================================
        #region Minimum Date
        public static BindableProperty MinimumDateProperty = BindableProperty.Create
            (
                "MinimumDate",
                typeof(DateTime),
                typeof(DateFormView),
                null,
                BindingMode.TwoWay,
                null,
                new BindableProperty.BindingPropertyChangedDelegate(MinimumDatePropertyChanged),
                null,
                null,
                null
            );
        public DateTime MinimumDate
        {
            get { return (DateTime)GetValue(MinimumDateProperty); }
            set { SetValue(MinimumDateProperty, value); }
        }

        /// <summary>
        /// Same forwarding as MaximumDate. Nothing here checks that the minimum is before the
        /// maximum.
        /// </summary>
        private static void MinimumDatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (DateFormView)bindable;
            control.datePicker.MinimumDate = (DateTime)newValue;
        }
        #endregion
        //===================================================================
        #region Date
        public static BindableProperty DateProperty = BindableProperty.Create
            (
                "Date",
                typeof(DateTime?),
                typeof(DateFormView),
                null,
                BindingMode.OneWayToSource,
                null,
                new BindableProperty.BindingPropertyChangedDelegate(DatePropertyChanged),
                null,
                null,
                null
            );
        /// <summary>
        /// With OneWayToSource, a binding only writes this value out to the source. A value in the
        /// source does not flow into the picker through the binding.
        /// </summary>
        public DateTime? Date
        {
            get { return (DateTime?)GetValue(DateProperty); }
            set { SetValue(DateProperty, value); }
        }

        /// <summary>
        /// A Date set from code is pushed into the picker, so code and the picker stay showing the
        /// same value.
        /// </summary>
        private static void DatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (DateFormView)bindable;
            control.datePicker.Date = (DateTime?)newValue;
        }

        /// <summary>
        /// Example: the user picks a day, e.Date carries it, Date is set, and the OneWayToSource
        /// binding writes it to the view model. The DatePropertyChanged callback then passes the
        /// same value back to the picker.
        /// </summary>
        private void DateSelectedChanged(object sender, RoundedDatePicker.ChangeElementArgs e)
        {
            Date = e.Date;
        }
        #endregion
        //===================================================================
        #region Required
        public static BindableProperty ShowMessageProperty = BindableProperty.Create
            (
                "ShowRequired",
                typeof(bool),
                typeof(DateFormView),
                null,
                BindingMode.TwoWay,
                null,
                new BindableProperty.BindingPropertyChangedDelegate(ShowMessageChangedProperty),
                null,
                null,
                null
            );
        /// <summary>
        /// Controls both the visibility of the required message and the refresh of the warning text
        /// shown in alertLabel.
        /// </summary>
        public bool ShowMessage
        {
            get { return (bool)GetValue(ShowMessageProperty); }
            set { SetValue(ShowMessageProperty, value); }
        }

        /// <summary>
        /// True shows requiredMessage and false hides it. The alert text is re-read from Field in
        /// both cases, so hiding the message also resets the text.
        /// </summary>
        private static void ShowMessageChangedProperty(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (DateFormView)bindable;
            control.requiredMessage.IsVisible = (bool)newValue;
            // The warning text is read from Field only when ShowMessage changes. If Field is not
            // bound yet the text is cleared, and a later change to the model's Message is not
            // shown until ShowMessage changes again.
            control.alertLabel.Text = control.Field?.Message;
        }
        #endregion
        //===================================================================
        #region AlertLabelTextColor
        public static BindableProperty AlertMessageColorProperty = BindableProperty.Create
            (
                "AlertMessageColor",
                typeof(Color),
                typeof(DateFormView),
                null,
                BindingMode.TwoWay,
                null,
                new BindableProperty.BindingPropertyChangedDelegate(AlertMessageColorPropertyChanged),
                null,
                null,
                null
            );
        /// <summary>
        /// Used for both the warning text and the selectRow tint, so the row marker takes the
        /// warning color.
        /// </summary>
        public Color AlertMessageColor
        {
            get { return (Color)GetValue(AlertMessageColorProperty); }
            set { SetValue(AlertMessageColorProperty, value); }
        }
        /// <summary>
        /// Both assignments cast newValue to Color, so the tint and the text always share one
        /// value.
        /// </summary>
        private static void AlertMessageColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (DateFormView)bindable;
            control.alertLabel.TextColor = (Color)newValue;
            control.selectRow.TintColor = (Color)newValue;
        }
        #endregion
    }
}
