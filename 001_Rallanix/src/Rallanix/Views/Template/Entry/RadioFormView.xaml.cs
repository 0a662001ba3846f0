/*
 * Shows a form field as a group of InputKit radio buttons built from a RadioEntry, and raises
 * ChangeSelected when the user picks a different option. Setting Field rebuilds the buttons from
 * the entry's options. Each button is wired both to the entry's ChangeValueCommand, with the
 * option value as parameter, and to the local click handler. Selected, the colours, Orientation
 * and ShowMessage are bindable properties whose change callbacks push their values onto named XAML
 * elements.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.Template.Entry
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RadioFormView : ContentView
	{
    /// <summary>
    /// Raised with a ChangeSelectedArgs that carries the clicked option's value, but only when that
    /// value differs from Field.Value at the moment the click handler runs.
    /// </summary>
    public event EventHandler ChangeSelected;
    public RadioFormView()
    {
      InitializeComponent();
      Plugin.InputKit.Shared.Controls.RadioButtonGroupView radioGroup = new Plugin.InputKit.Shared.Controls.RadioButtonGroupView();
  	}

    Color _fieldColor;
    /// <summary>
    /// Plain property, not bindable. It is copied into each button only while Field rebuilds them,
    /// so a change made after Field is set leaves the existing buttons as they are.
    /// </summary>
    public Color FieldColor { get => _fieldColor; set => _fieldColor = value; }

    public static BindableProperty LabelColorProperty = BindableProperty.Create(nameof(LabelColor), typeof(Color), typeof(RadioFormView), defaultBindingMode: BindingMode.TwoWay, propertyChanged: LabelColorPropertyChanged);
    public Color LabelColor
    {
      get => (Color)GetValue(LabelColorProperty);
      set => SetValue(LabelColorProperty, value);
    }

    private static void LabelColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
      var control = (RadioFormView)bindable;
      control.required.TextColor = (Color)newValue;
      // One colour is shared by the required marker and the title.
      control.title.TextColor = (Color)newValue;
    }    
    
    public static BindableProperty AlertMessageColorProperty = BindableProperty.Create(nameof(AlertMessageColor), typeof(Color), typeof(RadioFormView), defaultBindingMode: BindingMode.TwoWay, propertyChanged: AlertMessageColorPropertyChanged);
    public Color AlertMessageColor
    {
      get => (Color)GetValue(AlertMessageColorProperty);
      set => SetValue(AlertMessageColorProperty, value);
    }

    private static void AlertMessageColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
      var control = (RadioFormView)bindable;
      control.alertLabel.TextColor = (Color)newValue;
      // The alert label and selectRow's tint always use the same colour.
      control.selectRow.TintColor = (Color)newValue;
    }

    public static BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(RadioFormView), defaultBindingMode: BindingMode.TwoWay, propertyChanged: OrientationPropertyChanged);
    public StackOrientation Orientation
    {
      get => (StackOrientation)GetValue(OrientationProperty);
      set => SetValue(OrientationProperty, value);
    }

    private static void OrientationPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
      var control = (RadioFormView)bindable;
      control.radioContainer.Orientation = (StackOrientation)newValue;
    }

    public static BindableProperty FieldProperty = BindableProperty.Create(nameof(Field), typeof(Model.Entry.RadioEntry), typeof(RadioFormView), defaultBindingMode: BindingMode.TwoWay, propertyChanged: FieldPropertyChanged);
    public Model.Entry.RadioEntry Field
    {
      get => (Model.Entry.RadioEntry)GetValue(FieldProperty);
      set 
      {
        SetValue(FieldProperty, value);
      }
    }

    /// <summary>
    /// Expects a non-null RadioEntry, because Label, Required and Options are read without a check.
    /// The children are cleared first so that assigning Field again replaces the buttons instead of
    /// adding a second set.
    /// </summary>
    private static void FieldPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
      var control = (RadioFormView)bindable;
      var field = (Model.Entry.RadioEntry)newValue;

      control.title.Text = field.Label;
      control.required.IsVisible = field.Required;

      control.radioContainer.Children.Clear();


      Application.Current.Resources.TryGetValue("OpenSansRegular", out var font_regular);

      foreach (var option in field.Options)
      {
        var radio = new Plugin.InputKit.Shared.Controls.RadioButton
        {
          IsChecked = option.IsChecked(field.Value),
          ClickCommand = field.ChangeValueCommand
        };
        // The lambda captures this iteration's option, so each button reports its own value rather
        // than the last option's.
        radio.Clicked += (sender, args) => control.RadioButtonGroupView_SelectedItemChanged(sender, new ChangeSelectedArgs { Value = option.Value });
        radio.HorizontalOptions = LayoutOptions.StartAndExpand;
        // ClickCommand receives the same option value that the Clicked handler passes on.
        radio.CommandParameter = option.Value;
        radio.Text = option.Label;

        radio.TextColor = control.FieldColor;
        radio.CircleColor = control.FieldColor;

        radio.TextFontSize = 16;
        
        radio.FontFamily = "OpenSansRegular";

        // Text, circle and Color all take FieldColor as it stands now, so it should be set before
        // Field.
        radio.Color = control.FieldColor;

        control.radioContainer.Children.Add(radio);

      }

    }

    public static BindableProperty SelectedProperty = BindableProperty.Create(nameof(Selected), typeof(string), typeof(RadioFormView), defaultBindingMode: BindingMode.TwoWay, propertyChanged: SelectedPropertyChanged);
    public string Selected
    {
      get => (string)GetValue(SelectedProperty);
      set => SetValue(SelectedProperty, value);
    }

    /// <summary>
    /// Walks the options in order and checks the button of the first option that accepts
    /// newSelected, then stops. It only ever sets IsChecked to true. Field must already be set and
    /// its buttons built, otherwise the loop or First throws.
    /// </summary>
    private static void SelectedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
      var control = (RadioFormView)bindable;
      string newSelected = (string)newValue;

      foreach (var option in control.Field.Options)
      {
        // Buttons are matched by display text, so with two options labelled "Yes" both resolve to
        // the first "Yes" button.
        var radioBut = (Plugin.InputKit.Shared.Controls.RadioButton)control.radioContainer.Children.Where(it => ((Plugin.InputKit.Shared.Controls.RadioButton)it).Text == option.Label).First();
        if (option.IsChecked(newSelected))
        {
          radioBut.IsChecked = true;
          break;
        }
      } 
    }

    public static BindableProperty ShowMessageProperty = BindableProperty.Create(nameof(ShowMessage), typeof(bool), typeof(RadioFormView), defaultBindingMode: BindingMode.TwoWay, propertyChanged: ShowMessagePropertyChanged);
    public bool ShowMessage
    {
      get => (bool)GetValue(ShowMessageProperty);
      set => SetValue(ShowMessageProperty, value);
    }

    private static void ShowMessagePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
      var control = (RadioFormView)bindable;
      control.requiredMessage.IsVisible = (bool)newValue;
    }

    void RadioButtonGroupView_SelectedItemChanged(object sender, ChangeSelectedArgs e)
    {
      // Example: clicking the option with value "B" while Field.Value is "A" raises ChangeSelected
      // with "B"; clicking "A" again raises nothing.
      if(ChangeSelected != null && this.Field.Value != e.Value)this.ChangeSelected(this, new ChangeSelectedArgs { Value = e.Value });
    }
    /// <summary>
    /// Also used internally to carry the clicked option's value from each button's Clicked lambda
    /// to the handler.
    /// </summary>
    public class ChangeSelectedArgs : EventArgs
    {
      public string Value { get; set; }
    }
  }
}
