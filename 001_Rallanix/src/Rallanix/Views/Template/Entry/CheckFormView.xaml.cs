/*
 * Wraps a checkbox form field in a bindable view whose property-changed callbacks push each new
 * value straight onto named child controls. Field sets the checkbox caption, FieldColor sets the
 * checkbox colors, AlertMessageColor sets the alert label and selectRow colors, and ShowMessage
 * toggles the required message. IsChecked binds two-way by default and keeps the inner checkbox
 * and the property in step in both directions.
 */
using System;
using Rallanix.Effect;
using Rallanix.Model.Entry;
using Rallanix.Resx;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.Template.Entry
{
	public partial class CheckFormView : ContentView
	{
		public static BindableProperty FieldColorProperty = BindableProperty.Create(
			nameof(FieldColor),
			typeof(Color),
			typeof(CheckFormView),
			propertyChanged: FieldColorPropertyChanged);
		public Color FieldColor
		{
			get { return (Color)GetValue(FieldColorProperty); }
			set { SetValue(FieldColorProperty, value); }
		}

		/// <summary>
		/// The same color goes to the text, the fill and the border, so the checkbox and its
		/// caption always match.
		/// </summary>
		private static void FieldColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			CheckFormView checkControl = (CheckFormView)bindable;
			checkControl.check.TextColor = (Color)newValue;
			checkControl.check.Color = (Color)newValue;
			checkControl.check.BorderColor = (Color)newValue;
		}

		public static BindableProperty FieldProperty = BindableProperty.Create(
			nameof(Field),
			typeof(BooleanEntry),
			typeof(EntryFormView),
			propertyChanged: FieldPropertyChanged);
		public BooleanEntry Field
		{
			get { return (BooleanEntry)GetValue(FieldProperty); }
			set { SetValue(FieldProperty, value); }
		}

		/// <summary>
		/// The caption is the label plus an asterisk for required entries: Label "Terms" with
		/// Required true gives "Terms*", and with Required false gives "Terms".
		/// </summary>
		private static void FieldPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			CheckFormView checkControl = (CheckFormView)bindable;
			BooleanEntry item = (BooleanEntry)newValue;
			checkControl.check.Text = item.Label + (item.Required ? "*" : "");
		}

		public CheckFormView()
		{
			InitializeComponent();
		}

		public static BindableProperty IsCheckedProperty = BindableProperty.Create(
			nameof(IsChecked),
			typeof(bool),
			typeof(EntryFormView),
			defaultValue:false,
            defaultBindingMode: BindingMode.TwoWay,
			propertyChanged: IsCheckedPropertyChanged);
		public bool IsChecked
		{
			get { return (bool)GetValue(IsCheckedProperty); }
			set { SetValue(IsCheckedProperty, value); }
		}

		/// <summary>
		/// This pushes the property value down to the checkbox. The checkbox handler pushes it back
		/// up, and Xamarin.Forms does not raise propertyChanged when the value is unchanged, so the
		/// round trip ends after one pass.
		/// </summary>
		private static void IsCheckedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			CheckFormView checkControl = (CheckFormView)bindable;
			checkControl.check.IsChecked = (bool)newValue;
		}

		/// <summary>
		/// The sender is cast to the InputKit CheckBox, so this handler only works when it is
		/// attached to that control type.
		/// </summary>
		private void check_CheckChanged(object sender, EventArgs e)
		{
			IsChecked = ((Plugin.InputKit.Shared.Controls.CheckBox)sender).IsChecked;
		}

		public static BindableProperty ShowMessageProperty = BindableProperty.Create(
			nameof(ShowMessage),
			typeof(bool),
			typeof(CheckFormView),
			propertyChanged: ShowMessagePropertyChanged);
		public bool ShowMessage
		{
			get { return (bool)GetValue(ShowMessageProperty); }
			set { SetValue(ShowMessageProperty, value); }
		}

		private static void ShowMessagePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			CheckFormView checkFormView = (CheckFormView)bindable;
			checkFormView.requiredMessage.IsVisible = (bool)newValue;
		}

		public static BindableProperty AlertMessageColorProperty = BindableProperty.Create(
			nameof(AlertMessageColor),
			typeof(Color),
			typeof(CheckFormView),
			propertyChanged: AlertMessageColorPropertyChanged);
		public Color AlertMessageColor
		{
			get { return (Color)GetValue(AlertMessageColorProperty); }
			set { SetValue(AlertMessageColorProperty, value); }
		}

		/// <summary>
		/// The alert label text and the selectRow tint share one color.
		/// </summary>
		private static void AlertMessageColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			CheckFormView checkControl = (CheckFormView)bindable;
			checkControl.alertLabel.TextColor = (Color)newValue;
			checkControl.selectRow.TintColor = (Color)newValue;
		}
	}
}
