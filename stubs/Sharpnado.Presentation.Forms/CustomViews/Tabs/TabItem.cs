// Stand-in for the Sharpnado.Presentation.Forms package: the tab items of its tab host (TabItem,
// TabTextItem, UnderlinedTabItem). The selected tab shows its label and underline in
// SelectedTabColor, the others in UnselectedLabelColor.
using Xamarin.Forms;

namespace Sharpnado.Presentation.Forms.CustomViews.Tabs
{
    /// <summary>
    /// TabItem recolours nothing itself. TabTextItem sets its label's text colour from
    /// SelectedTabColor or UnselectedLabelColor whenever either colour or IsSelected changes.
    /// UnderlinedTabItem adds a three-unit-high BoxView under that label, painted in
    /// SelectedTabColor and shown only while the tab is selected.
    /// </summary>
    public abstract class TabItem : ContentView
    {
        public static readonly BindableProperty SelectedTabColorProperty = BindableProperty.Create(nameof(SelectedTabColor), typeof(Color), typeof(TabItem), Color.Default, propertyChanged: (b, o, n) => ((TabItem)b).OnSelectionChanged());
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(TabItem), false, propertyChanged: (b, o, n) => ((TabItem)b).OnSelectionChanged());

        public Color SelectedTabColor { get => (Color)GetValue(SelectedTabColorProperty); set => SetValue(SelectedTabColorProperty, value); }
        public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }

        protected virtual void OnSelectionChanged()
        {
        }
    }

    public class TabTextItem : TabItem
    {
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(TabTextItem), null, propertyChanged: (b, o, n) => ((TabTextItem)b).TextLabel.Text = (string)n);
        public static readonly BindableProperty LabelSizeProperty = BindableProperty.Create(nameof(LabelSize), typeof(double), typeof(TabTextItem), 14d, propertyChanged: (b, o, n) => ((TabTextItem)b).TextLabel.FontSize = (double)n);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(TabTextItem), null, propertyChanged: (b, o, n) => ((TabTextItem)b).TextLabel.FontFamily = (string)n);
        public static readonly BindableProperty UnselectedLabelColorProperty = BindableProperty.Create(nameof(UnselectedLabelColor), typeof(Color), typeof(TabTextItem), Color.Default, propertyChanged: (b, o, n) => ((TabTextItem)b).OnSelectionChanged());

        internal readonly Xamarin.Forms.Label TextLabel = new Xamarin.Forms.Label
        {
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };

        public TabTextItem()
        {
            Content = TextLabel;
        }

        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public double LabelSize { get => (double)GetValue(LabelSizeProperty); set => SetValue(LabelSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public Color UnselectedLabelColor { get => (Color)GetValue(UnselectedLabelColorProperty); set => SetValue(UnselectedLabelColorProperty, value); }

        protected override void OnSelectionChanged()
        {
            TextLabel.TextColor = IsSelected ? SelectedTabColor : UnselectedLabelColor;
        }
    }

    public class UnderlinedTabItem : TabTextItem
    {
        readonly BoxView underline = new BoxView { HeightRequest = 3, VerticalOptions = LayoutOptions.End, IsVisible = false };

        public UnderlinedTabItem()
        {
            var grid = new Grid();
            Content = null;
            grid.Children.Add(TextLabel);
            grid.Children.Add(underline);
            Content = grid;
        }

        protected override void OnSelectionChanged()
        {
            base.OnSelectionChanged();
            if (underline == null)
                return;
            underline.Color = SelectedTabColor;
            underline.IsVisible = IsSelected;
        }
    }
}
