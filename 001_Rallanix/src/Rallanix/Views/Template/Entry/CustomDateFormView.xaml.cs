/*
 * A Xamarin.Forms date field that shows a title, a required marker, a date picker and an alert
 * message with an icon. Each bindable property has a static change callback that copies the new
 * value onto named child views created by the XAML. Date is kept in step both ways: setting Date
 * writes it into the picker, and the picker's ElementChanged event writes the picked value back
 * into Date. Field supplies the title and the required flag, and its Validate method runs on
 * picker changes. ShowMessage shows or hides the alert and copies its text from Field.
 */
using System;
using Rallanix.Control;
using Rallanix.Model.Entry;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.Template.Entry
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CustomDateFormView : ContentView
	{
		public CustomDateFormView()
		{
			// InitializeComponent creates datePicker and the other named children, so it must run
			// before the subscription below and before any callback touches them.
			InitializeComponent();

			// From here on, every picker change is copied into Date, which lets the two-way
			// binding pass the selection to its source.
			datePicker.ElementChanged += DateSelectedChanged;
		}

		public static BindableProperty FieldColorProperty = BindableProperty.Create("FieldColor", typeof(Color), typeof(DateFormView), null, BindingMode.OneWay, null, FieldColorPropertyChanged);

		public Color FieldColor
		{
			get { return (Color)GetValue(FieldColorProperty); }
			set { SetValue(FieldColorProperty, value); }
		}

		/// <summary>
		/// The exclamation icon's tint is also set by AlertMessageColor, so the icon shows
		/// whichever of the two colors was set last.
		/// </summary>
		private static void FieldColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (CustomDateFormView)bindable;

			control.datePicker.BorderColor = (Color)newValue;
			control.selectRow.TintColor = (Color)newValue;
			control.icoExclamacion.TintColor = (Color)newValue;
		}

		public static BindableProperty FieldProperty = BindableProperty.Create("Field", typeof(DateEntry), typeof(DateFormView), null, BindingMode.OneWay, null, FieldPropertyChanged);

		public DateEntry Field
		{
			get { return (DateEntry)GetValue(FieldProperty); }
			set { SetValue(FieldProperty, value); }
		}

		private static void FieldPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (CustomDateFormView)bindable;

			// A null Field is ignored. Label, Required
			// and Validate are resolved at run time on whatever type is passed, so any object
			// exposing those members works here.
			if (newValue == null)
				return;
			// dynamic defers member lookup to run time, so a missing member or a Required value
			// that is not a bool throws when these lines run.
			dynamic info = newValue;
			// LabelText also writes this title, so the later of the two settings is the one shown.
			control.title.Text = info.Label;

			control.required.IsVisible = info.Required;

			// Validate is called with no arguments after each later picker change, and its return
			// value is discarded.
			control.datePicker.ElementChanged += delegate
			{
				info.Validate();
			};
		}

		public static BindableProperty LabelTextProperty = BindableProperty.Create("LabelText", typeof(string), typeof(DateFormView), "", BindingMode.OneWay, null, LabelTextPropertyChanged);

		public string LabelText
		{
			get { return (string)GetValue(LabelTextProperty); }
			set { SetValue(LabelTextProperty, value); }
		}

		/// <summary>
		/// Overwrites the title set from Field.Label, with the string form of the new value.
		/// </summary>
		private static void LabelTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (CustomDateFormView)bindable;

			control.title.Text = newValue.ToString();
		}

		public static BindableProperty LabelColorProperty = BindableProperty.Create("LabelColor", typeof(Color), typeof(DateFormView), null, BindingMode.OneWay, null, LabelColorPropertyChanged);

		public Color LabelColor
		{
			get { return (Color)GetValue(LabelColorProperty); }
			set { SetValue(LabelColorProperty, value); }
		}

		/// <summary>
		/// One color is used for both the required marker and the title.
		/// </summary>
		private static void LabelColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (CustomDateFormView)bindable;
			control.required.TextColor = (Color)newValue;
			control.title.TextColor = (Color)newValue;
		}

		public static BindableProperty MaximumDateProperty = BindableProperty.Create("MaximumDate", typeof(DateTime), typeof(DateFormView), null, BindingMode.OneWay, null, MaximumDatePropertyChanged);

		public DateTime MaximumDate
		{
			get { return (DateTime)GetValue(MaximumDateProperty); }
			set { SetValue(MaximumDateProperty, value); }
		}

		/// <summary>
		/// The limit goes straight to the picker, with no check against MinimumDate or the current
		/// Date.
		/// </summary>
		private static void MaximumDatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (CustomDateFormView)bindable;
			control.datePicker.MaximumDate = (DateTime)newValue;
		}

		public static BindableProperty MinimumDateProperty = BindableProperty.Create("MinimumDate", typeof(DateTime), typeof(DateFormView), null, BindingMode.OneWay, null, MinimumDatePropertyChanged);

		public DateTime MinimumDate
		{
			get { return (DateTime)GetValue(MinimumDateProperty); }
			set { SetValue(MinimumDateProperty, value); }
		}

		private static void MinimumDatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (CustomDateFormView)bindable;
			control.datePicker.MinimumDate = (DateTime)newValue;
		}

		/// <summary>
		/// Date is nullable and two-way, so picker selections flow back to the bound source.
		/// </summary>
		public static BindableProperty DateProperty = BindableProperty.Create("Date", typeof(DateTime?), typeof(DateFormView), null, BindingMode.TwoWay, null, DatePropertyChanged);

		public DateTime? Date
		{
			get { return (DateTime?)GetValue(DateProperty); }
			set { SetValue(DateProperty, value); }
		}

		/// <summary>
		/// If setting the picker raises ElementChanged, Date is set again to an equal value, and
		/// BindableProperty does not call this callback for an unchanged value, so the round trip
		/// stops.
		/// </summary>
		private static void DatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (CustomDateFormView)bindable;

			control.datePicker.Date = (DateTime?)newValue;
		}

		/// <summary>
		/// Assigning through the property goes via SetValue, so bindings and DatePropertyChanged
		/// both see the picked value.
		/// </summary>
		private void DateSelectedChanged(object sender, CustomDatePicker.ChangeElementArgs e)
		{
			Date = e.Date;
		}

		public static BindableProperty ShowMessageProperty = BindableProperty.Create("ShowRequired", typeof(bool), typeof(DateFormView), null, BindingMode.OneWay, null, ShowMessageChangedProperty);

		public bool ShowMessage
		{
			get { return (bool)GetValue(ShowMessageProperty); }
			set { SetValue(ShowMessageProperty, value); }
		}

		private static void ShowMessageChangedProperty(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (CustomDateFormView)bindable;

			// The alert area's visibility follows ShowMessage directly.
			control.requiredMessage.IsVisible = (bool)newValue;
			// The message text is copied from Field only when ShowMessage changes. If Field is
			// not yet set, the text is cleared. A later change to Field.Message is not shown
			// until ShowMessage changes again.
			control.alertLabel.Text = control.Field?.Message;
		}

		public static BindableProperty AlertMessageColorProperty = BindableProperty.Create("AlertMessageColor", typeof(Color), typeof(DateFormView), null, BindingMode.OneWay, null, AlertMessageColorPropertyChanged);

		public Color AlertMessageColor
		{
			get { return (Color)GetValue(AlertMessageColorProperty); }
			set { SetValue(AlertMessageColorProperty, value); }
		}

		/// <summary>
		/// The alert text and the exclamation icon take the same color.
		/// </summary>
		private static void AlertMessageColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (CustomDateFormView)bindable;
			control.alertLabel.TextColor = (Color)newValue;
			control.icoExclamacion.TintColor = (Color)newValue;
		}
	}
}
