// Stand-in for the Xamarin.CommunityToolkit package: the Expander. The Header is always shown and
// is a logical child (so RelativeSource AncestorType finds the Expander); the Content is shown
// only while IsExpanded. A tap on the header toggles IsExpanded.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    /// <summary>
    /// A header holder sits above a content holder whose visibility follows IsExpanded, with no
    /// animation, since both Easing properties are stored but never read. A header tap flips
    /// IsExpanded only while IsEnabled is true.
    /// </summary>
    [ContentProperty(nameof(Content))]
    public class Expander : StackLayout
    {
        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((Expander)b).contentHolder.IsVisible = (bool)n);
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander), null, propertyChanged: (b, o, n) => ((Expander)b).OnHeaderChanged((View)o, (View)n));
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(Expander), null, propertyChanged: (b, o, n) => ((Expander)b).contentHolder.Content = (View)n);
        public static readonly BindableProperty ExpandAnimationEasingProperty = BindableProperty.Create(nameof(ExpandAnimationEasing), typeof(Easing), typeof(Expander));
        public static readonly BindableProperty CollapseAnimationEasingProperty = BindableProperty.Create(nameof(CollapseAnimationEasing), typeof(Easing), typeof(Expander));

        readonly ContentView headerHolder = new ContentView();
        readonly ContentView contentHolder = new ContentView { IsVisible = false };
        readonly TapGestureRecognizer headerTap = new TapGestureRecognizer();

        public Expander()
        {
            Spacing = 0;
            headerTap.Tapped += (s, e) => { if (IsEnabled) IsExpanded = !IsExpanded; };
            headerHolder.GestureRecognizers.Add(headerTap);
            Children.Add(headerHolder);
            Children.Add(contentHolder);
        }

        public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
        public View Header { get => (View)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public Easing ExpandAnimationEasing { get => (Easing)GetValue(ExpandAnimationEasingProperty); set => SetValue(ExpandAnimationEasingProperty, value); }
        public Easing CollapseAnimationEasing { get => (Easing)GetValue(CollapseAnimationEasingProperty); set => SetValue(CollapseAnimationEasingProperty, value); }

        void OnHeaderChanged(View oldHeader, View newHeader)
        {
            headerHolder.Content = newHeader;
        }
    }
}
