/*
 * Wraps a Picker inside a frame as a bindable control: each bindable property's change callback
 * copies its new value onto the frame, the selectRow element or the inner Picker. Selection runs
 * both ways. When the picker's index changes, the item at that index becomes SelectedItem and
 * ElementChanged is raised. When SelectedItem is set from outside, its position in the picker's
 * items becomes the selected index. Items should be set before SelectedItem, and RequiredMessage
 * before RequiredField, because each callback reads the other value only at the moment it runs.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Rallanix.Model.Entry;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RoundedPicker : ContentView
    {
        public static BindableProperty BorderColorProperty =
            BindableProperty.Create(
                nameof(BorderColor),
                typeof(Color),
                typeof(RoundedPicker),
                null,
                BindingMode.TwoWay,
                propertyChanged: BorderColorPropertyChanged);

        public static BindableProperty BackgroundColorProperty =
            BindableProperty.Create(
                nameof(BackgroundColor),
                typeof(Color),
                typeof(RoundedPicker),
                Color.Black,
                BindingMode.TwoWay,
                propertyChanged: BackgroundPropertyChanged);

        public static BindableProperty TextColorProperty =
            BindableProperty.Create(
                nameof(TextColor),
                typeof(Color),
                typeof(RoundedPicker),
                Color.Black,
                BindingMode.TwoWay,
                propertyChanged: TextColorPropertyChanged);

        public static BindableProperty ItemsProperty =
            BindableProperty.Create(
                nameof(Items),
                typeof(IList),
                typeof(RoundedPicker),
                default(IList),
                BindingMode.OneWay,
                propertyChanged: ItemsPropertyChanged);

        public static BindableProperty SelectedItemProperty =
            BindableProperty.Create(
                nameof(SelectedItem),
                typeof(IPickerObjectSelected),
                typeof(Picker),
                default(object),
                BindingMode.TwoWay,
                propertyChanged: SelectedItemPropertyChanged);

        public static BindableProperty RequiredFieldProperty =
            BindableProperty.Create(
                nameof(RequiredField),
                typeof(bool),
                typeof(RoundedPicker),
                null,
                BindingMode.TwoWay,
                propertyChanged: RequiredFieldPropertyChanged);
        
        public RoundedPicker()
        {
            InitializeComponent();
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        static void BorderColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var picker = (RoundedPicker)bindable;
            picker.frame.BorderColor = (Color)newValue;
            picker.selectRow.TintColor = (Color)newValue;
            // The border color also overwrites the picker's text color, so whichever of
            // BorderColor and TextColor changed last decides the text color.
            picker.Picker.TextColor = (Color)newValue;
            picker.Picker.TitleColor = (Color)newValue;
        }

        public Color BackgroundColor
        {
            get => (Color)GetValue(BackgroundColorProperty);
            set => SetValue(BackgroundColorProperty, value);
        }

        static void BackgroundPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var picker = (RoundedPicker)bindable;
            picker.frame.BackgroundColor = (Color)newValue;
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        static void TextColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var picker = (RoundedPicker)bindable;
            picker.Picker.TextColor = (Color)newValue;
        }

        public IList Items
        {
            get => (IList)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        static void ItemsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var picker = (RoundedPicker)bindable;
            // This callback does not look up SelectedItem again, so an item assigned before Items
            // is not reselected here.
            picker.Picker.ItemsSource = (IList)newValue;
        }

        /// <summary>
        /// A plain property, not a bindable one, that reads and writes the inner Picker directly;
        /// it cannot be the target of a binding and works only after InitializeComponent has
        /// created Picker.
        /// </summary>
        public BindingBase ItemDisplayBinding
        {
            get
            {
                return Picker.ItemDisplayBinding;
            }
            set
            {
                Picker.ItemDisplayBinding = value;
            }
        }
        
        void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
            // An index of -1 means nothing is selected; SelectedItem then keeps its old value and
            // no event is raised.
            if (selectedIndex != -1)
            {
                // Every item in the source must implement IPickerObjectSelected, or this cast
                // throws.
                SelectedItem = (IPickerObjectSelected)picker.ItemsSource[selectedIndex];
                // The event is raised after SelectedItem is updated, so handlers see the same item
                // through the args and through the property.
                ElementChanged?.Invoke(this, new ChangeElementArgs {Item = SelectedItem});
            }
        }
        
        public event EventHandler<ChangeElementArgs> ElementChanged;

        public IPickerObjectSelected SelectedItem
        {
            get => (IPickerObjectSelected)GetValue(SelectedItemProperty);
            set
            {
                SetValue(SelectedItemProperty, value);
            }
        }

        static void SelectedItemPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var picker = (RoundedPicker)bindable;
            // IndexOf gives -1 for a value not in the list, or for null, so the picker's selection
            // is cleared. While Items is not yet set, the index is also -1.
            var selectedIndex = picker.Picker.ItemsSource?.IndexOf((IPickerObjectSelected)newValue) ?? -1;
            picker.Picker.SelectedIndex = selectedIndex;
        }

        /// <summary>
        /// Read only when RequiredField changes; a message set afterwards does not reach the title
        /// until RequiredField changes again.
        /// </summary>
        public string RequiredMessage { get; set; }
        
        public bool RequiredField
        {
            get => (bool)GetValue(RequiredFieldProperty);
            set => SetValue(RequiredFieldProperty, value);
        }

        static void RequiredFieldPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var picker = (RoundedPicker)bindable;
            // For example, setting RequiredField to true shows RequiredMessage as the title and
            // disables the picker, and setting it to false shows the default select prompt and
            // enables the picker again.
            picker.Picker.Title = (bool)newValue ? picker.RequiredMessage : Resx.AppResources.PickerSelect;
            picker.Picker.IsEnabled = !(bool)newValue;
        }

        /// <summary>
        /// Carries the newly selected item to ElementChanged handlers.
        /// </summary>
        public class ChangeElementArgs : EventArgs
        {
            public IPickerObjectSelected Item { get; set; }
        }
    }
}
