// Stand-in for the Xamarin.Forms.InputKit package (Plugin.InputKit): the RadioButtonGroupView.
// It groups every RadioButton among its descendants (also ones added later) and keeps at most one
// checked; SelectedIndex/SelectedItem follow the checked one.
using System.Collections.Generic;
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    /// <summary>
    /// The package's group view also offers a SelectedItemChanged event and a
    /// SelectedItemChangedCommand, and neither exists in this stub.
    /// </summary>
    public class RadioButtonGroupView : StackLayout
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(RadioButtonGroupView), -1, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((RadioButtonGroupView)b).SelectIndex((int)n));
        static readonly BindablePropertyKey SelectedItemPropertyKey = BindableProperty.CreateReadOnly(nameof(SelectedItem), typeof(object), typeof(RadioButtonGroupView), null);
        public static readonly BindableProperty SelectedItemProperty = SelectedItemPropertyKey.BindableProperty;

        bool updating;

        public RadioButtonGroupView()
        {
            DescendantAdded += (s, e) => { if (e.Element is RadioButton radio && radio.IsChecked) OnRadioChanged(radio); else if (e.Element is RadioButton) Refresh(); };
            DescendantRemoved += (s, e) => { if (e.Element is RadioButton) Refresh(); };
        }

        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public object SelectedItem => GetValue(SelectedItemProperty);

        internal IList<RadioButton> Radios
        {
            get
            {
                var list = new List<RadioButton>();
                Collect(this, list);
                return list;
            }
        }

        static void Collect(Element element, List<RadioButton> list)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if (child is RadioButton radio)
                    list.Add(radio);
                else
                    Collect(child, list);
            }
        }

        internal void OnRadioChanged(RadioButton radio)
        {
            if (updating)
                return;
            if (radio.IsChecked)
            {
                updating = true;
                foreach (var other in Radios)
                    if (other != radio)
                        other.IsChecked = false;
                updating = false;
            }
            Refresh();
        }

        void SelectIndex(int index)
        {
            if (updating)
                return;
            var radios = Radios;
            if (index >= 0 && index < radios.Count)
                radios[index].IsChecked = true;
            else
                Refresh();
        }

        void Refresh()
        {
            var radios = Radios;
            var index = -1;
            for (var i = 0; i < radios.Count; i++)
                if (radios[i].IsChecked) { index = i; break; }
            updating = true;
            SelectedIndex = index;
            SetValue(SelectedItemPropertyKey, index >= 0 ? radios[index].Value : null);
            updating = false;
        }
    }
}
