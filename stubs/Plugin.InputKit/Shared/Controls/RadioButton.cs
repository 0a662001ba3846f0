// Stand-in for the Xamarin.Forms.InputKit package (Plugin.InputKit): the RadioButton. A tap checks
// it, raises Clicked and runs ClickCommand with CommandParameter; the enclosing
// RadioButtonGroupView unchecks the others.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    public class RadioButton : StackLayout
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(RadioButton), false, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((RadioButton)b).OnCheckedChanged());
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(object), typeof(RadioButton));
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(RadioButton), null, propertyChanged: (b, o, n) => ((RadioButton)b).label.Text = (string)n);
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(RadioButton), Color.Accent, propertyChanged: (b, o, n) => ((RadioButton)b).UpdateCircle());
        public static readonly BindableProperty CircleColorProperty = BindableProperty.Create(nameof(CircleColor), typeof(Color), typeof(RadioButton), Color.Default, propertyChanged: (b, o, n) => ((RadioButton)b).UpdateCircle());
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(RadioButton), Color.Default, propertyChanged: (b, o, n) => ((RadioButton)b).label.TextColor = (Color)n);
        public static readonly BindableProperty TextFontSizeProperty = BindableProperty.Create(nameof(TextFontSize), typeof(double), typeof(RadioButton), 14d, propertyChanged: (b, o, n) => ((RadioButton)b).label.FontSize = (double)n);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(RadioButton), null, propertyChanged: (b, o, n) => ((RadioButton)b).label.FontFamily = (string)n);
        public static readonly BindableProperty ClickCommandProperty = BindableProperty.Create(nameof(ClickCommand), typeof(ICommand), typeof(RadioButton));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(RadioButton));

        readonly BoxView circle = new BoxView { WidthRequest = 20, HeightRequest = 20, CornerRadius = 10, VerticalOptions = LayoutOptions.Center };
        readonly Label label = new Label { VerticalOptions = LayoutOptions.Center };

        public event EventHandler Clicked;

        public RadioButton()
        {
            Orientation = StackOrientation.Horizontal;
            Children.Add(circle);
            Children.Add(label);
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => Click();
            GestureRecognizers.Add(tap);
            UpdateCircle();
        }

        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public object Value { get => GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public Color CircleColor { get => (Color)GetValue(CircleColorProperty); set => SetValue(CircleColorProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double TextFontSize { get => (double)GetValue(TextFontSizeProperty); set => SetValue(TextFontSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public ICommand ClickCommand { get => (ICommand)GetValue(ClickCommandProperty); set => SetValue(ClickCommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        // What a tap does (the tap gesture calls this).
        void Click()
        {
            if (!IsEnabled || !ParentsEnabled())
                return;
            IsChecked = true;
            // Clicked goes before the command: RadioFormView compares the clicked value with the
            // field's value, which its ClickCommand then overwrites.
            Clicked?.Invoke(this, EventArgs.Empty);
            var command = ClickCommand;
            if (command != null && command.CanExecute(CommandParameter))
                command.Execute(CommandParameter);
        }

        bool ParentsEnabled()
        {
            for (var e = Parent; e != null; e = e.Parent)
                if (e is VisualElement v && !v.IsEnabled)
                    return false;
            return true;
        }

        void OnCheckedChanged()
        {
            UpdateCircle();
            for (var e = Parent; e != null; e = e.Parent)
                if (e is RadioButtonGroupView group)
                {
                    group.OnRadioChanged(this);
                    break;
                }
        }

        void UpdateCircle()
        {
            circle.Color = IsChecked ? Color : CircleColor;
            circle.Opacity = IsChecked ? 1 : 0.4;
        }
    }
}
