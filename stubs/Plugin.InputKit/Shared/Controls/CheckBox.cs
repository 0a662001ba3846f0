// Stand-in for the Xamarin.Forms.InputKit package (Plugin.InputKit): the CheckBox the app's pages
// use. A tap toggles IsChecked; CheckChanged fires on every real change, also when code sets it.
using System;
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    /// <summary>
    /// The package's CheckType offers more styles than these two.
    /// </summary>
    public enum CheckType
    {
        Box,
        Check
    }

    public class CheckBox : StackLayout
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(CheckBox), false, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((CheckBox)b).OnCheckedChanged());
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CheckBox), null, propertyChanged: (b, o, n) => ((CheckBox)b).label.Text = (string)n);
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(CheckBox), Color.Accent, propertyChanged: (b, o, n) => ((CheckBox)b).UpdateBox());
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(CheckBox), Color.Default, propertyChanged: (b, o, n) => ((CheckBox)b).label.TextColor = (Color)n);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CheckBox), Color.Default, propertyChanged: (b, o, n) => ((CheckBox)b).UpdateBox());
        public static readonly BindableProperty BoxSizeRequestProperty = BindableProperty.Create(nameof(BoxSizeRequest), typeof(double), typeof(CheckBox), 24d, propertyChanged: (b, o, n) => ((CheckBox)b).box.WidthRequest = ((CheckBox)b).box.HeightRequest = (double)n);
        /// <summary>
        /// Type is only stored: the box looks the same for every value, while the package's
        /// CheckBox draws a different mark for each type.
        /// </summary>
        public static readonly BindableProperty TypeProperty = BindableProperty.Create(nameof(Type), typeof(CheckType), typeof(CheckBox), CheckType.Box);

        readonly BoxView box = new BoxView { WidthRequest = 24, HeightRequest = 24, VerticalOptions = LayoutOptions.Center };
        readonly Label label = new Label { VerticalOptions = LayoutOptions.Center };

        /// <summary>
        /// The package's CheckBox also has a CheckChangedCommand, which this stub lacks.
        /// </summary>
        public event EventHandler CheckChanged;

        public CheckBox()
        {
            Orientation = StackOrientation.Horizontal;
            Children.Add(box);
            Children.Add(label);
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => { if (IsEnabled) IsChecked = !IsChecked; };
            GestureRecognizers.Add(tap);
            UpdateBox();
        }

        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public double BoxSizeRequest { get => (double)GetValue(BoxSizeRequestProperty); set => SetValue(BoxSizeRequestProperty, value); }
        public CheckType Type { get => (CheckType)GetValue(TypeProperty); set => SetValue(TypeProperty, value); }

        void OnCheckedChanged()
        {
            UpdateBox();
            CheckChanged?.Invoke(this, EventArgs.Empty);
        }

        void UpdateBox()
        {
            box.Color = IsChecked ? Color : BorderColor;
            box.Opacity = IsChecked ? 1 : 0.4;
        }
    }
}
