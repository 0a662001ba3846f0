// Stand-in for the Sharpnado.Presentation.Forms package: the view switcher. It holds one child per
// tab and shows only Children[SelectedIndex].
using System.Linq;
using Xamarin.Forms;

namespace Sharpnado.Presentation.Forms.CustomViews.Tabs
{
    /// <summary>
    /// Only the child at SelectedIndex is visible, laid over the full bounds, and measured; an
    /// out-of-range index hides every child and measures zero. Animate is stored but never read, so
    /// switches are not animated.
    /// </summary>
    public class ViewSwitcher : Layout<View>
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(ViewSwitcher), 0, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((ViewSwitcher)b).UpdateVisibility());
        public static readonly BindableProperty AnimateProperty = BindableProperty.Create(nameof(Animate), typeof(bool), typeof(ViewSwitcher), false);

        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public bool Animate { get => (bool)GetValue(AnimateProperty); set => SetValue(AnimateProperty, value); }

        protected override void OnAdded(View view)
        {
            base.OnAdded(view);
            UpdateVisibility();
        }

        protected override void OnRemoved(View view)
        {
            base.OnRemoved(view);
            UpdateVisibility();
        }

        void UpdateVisibility()
        {
            for (var i = 0; i < Children.Count; i++)
                Children[i].IsVisible = i == SelectedIndex;
            InvalidateLayout();
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            foreach (var child in Children.Where(c => c.IsVisible))
                LayoutChildIntoBoundingRegion(child, new Rectangle(x, y, width, height));
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            var child = SelectedIndex >= 0 && SelectedIndex < Children.Count ? Children[SelectedIndex] : null;
            return child == null ? new SizeRequest(Size.Zero) : child.Measure(widthConstraint, heightConstraint, MeasureFlags.IncludeMargins);
        }
    }
}
