// Stand-in for the Xamarin.Forms.PancakeView package: a ContentView that keeps its corner radius,
// border and shadow as values (headless there is nothing to draw them on) and shows its content.
namespace Xamarin.Forms.PancakeView
{
    /// <summary>
    /// Border and Shadow are not children, so the view hands them its BindingContext itself, both
    /// when either is set and again on each context change. This lets bindings inside them resolve
    /// against the view's context.
    /// </summary>
    public class PancakeView : ContentView
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(PancakeView), default(CornerRadius));
        public static readonly BindableProperty BorderProperty = BindableProperty.Create(nameof(Border), typeof(Border), typeof(PancakeView), null, propertyChanged: (b, o, n) => ((PancakeView)b).Adopt((BindableObject)n));
        public static readonly BindableProperty ShadowProperty = BindableProperty.Create(nameof(Shadow), typeof(DropShadow), typeof(PancakeView), null, propertyChanged: (b, o, n) => ((PancakeView)b).Adopt((BindableObject)n));

        public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public Border Border { get => (Border)GetValue(BorderProperty); set => SetValue(BorderProperty, value); }
        public DropShadow Shadow { get => (DropShadow)GetValue(ShadowProperty); set => SetValue(ShadowProperty, value); }

        void Adopt(BindableObject part)
        {
            if (part != null)
                SetInheritedBindingContext(part, BindingContext);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            Adopt(Border);
            Adopt(Shadow);
        }
    }

    public class Border : BindableObject
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(Border), Color.Default);
        public static readonly BindableProperty ThicknessProperty = BindableProperty.Create(nameof(Thickness), typeof(int), typeof(Border), 1);

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public int Thickness { get => (int)GetValue(ThicknessProperty); set => SetValue(ThicknessProperty, value); }
    }

    public class DropShadow : BindableObject
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(DropShadow), Color.Black);
        public static readonly BindableProperty OffsetProperty = BindableProperty.Create(nameof(Offset), typeof(Point), typeof(DropShadow), default(Point));

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public Point Offset { get => (Point)GetValue(OffsetProperty); set => SetValue(OffsetProperty, value); }
    }
}
