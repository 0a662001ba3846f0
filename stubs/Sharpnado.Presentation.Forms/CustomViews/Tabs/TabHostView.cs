// Stand-in for the Sharpnado.Presentation.Forms package: the tab strip. Tabs sit side by side;
// tapping tab i sets SelectedIndex to i, and setting SelectedIndex (from code or a binding)
// marks that tab selected.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Sharpnado.Presentation.Forms.CustomViews.Tabs
{
    /// <summary>
    /// On every change to Tabs, the view rebuilds one equal-width Grid column per tab. It adds a
    /// tap recognizer only to tabs that have none, so a tab that brings its own recognizer never
    /// changes SelectedIndex.
    /// </summary>
    [ContentProperty(nameof(Tabs))]
    public class TabHostView : Grid
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(TabHostView), 0, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((TabHostView)b).UpdateSelection());

        public TabHostView()
        {
            ColumnSpacing = 0;
            Tabs = new ObservableCollection<TabItem>();
            Tabs.CollectionChanged += OnTabsChanged;
        }

        public ObservableCollection<TabItem> Tabs { get; }

        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }

        void OnTabsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Children.Clear();
            ColumnDefinitions.Clear();
            for (var i = 0; i < Tabs.Count; i++)
            {
                var tab = Tabs[i];
                ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                if (tab.GestureRecognizers.Count == 0)
                {
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (s, a) => SelectedIndex = Tabs.IndexOf(tab);
                    tab.GestureRecognizers.Add(tap);
                }
                Children.Add(tab, i, 0);
            }
            UpdateSelection();
        }

        void UpdateSelection()
        {
            for (var i = 0; i < Tabs.Count; i++)
                Tabs[i].IsSelected = i == SelectedIndex;
        }
    }
}
