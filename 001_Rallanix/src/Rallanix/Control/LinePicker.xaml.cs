/*
 * Wraps a XAML-defined Picker and a border element in a view whose bindable properties push each
 * new value into those children from their changed callbacks. Selection runs both ways. A user
 * pick goes through Picker_SelectedIndexChanged, which sets SelectedItem and raises
 * ElementChanged. A SelectedItem set from outside is turned back into Picker.SelectedIndex by
 * searching the current ItemsSource. Items and SelectedItem can be set in either order, because
 * each callback looks the selected item up in the list again. Picker.TextColor and Picker.Title
 * are each written by two different properties, so whichever was set last wins.
 */
using Rallanix.Model.Entry;
using Rallanix.Resx;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LinePicker : ContentView, INotifyPropertyChanged
    {
        public LinePicker()
        {
            InitializeComponent();
        }

        public static BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(LinePicker), propertyChanged: BorderColorPropertyChanged);

        public Color BorderColor
        {
            get
            {
                return (Color)GetValue(BorderColorProperty);
            }
            set
            {
                SetValue(BorderColorProperty, value);
            }
        }

        /// <summary>
        /// One colour drives the border background and the picker's text and title together. A
        /// later BorderColor therefore replaces any earlier TextColor.
        /// </summary>
        private static void BorderColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (LinePicker)bindable;
            view.border.BackgroundColor = (Color)newValue;
            view.Picker.TextColor = (Color)newValue;
            view.Picker.TitleColor = (Color)newValue;
        }

        public static BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(LinePicker), Color.Black, propertyChanged: BackgroundPropertyChanged);

        public Color BackgroundColor
        {
            get
            {
                return (Color)GetValue(BackgroundColorProperty);
            }
            set
            {
                SetValue(BackgroundColorProperty, value);
            }
        }

        private static void BackgroundPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (LinePicker)bindable;
        }

        public static BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(LinePicker), Color.Black, propertyChanged: TextColorPropertyChanged);

        public Color TextColor
        {
            get
            {
                return (Color)GetValue(TextColorProperty);
            }
            set
            {
                SetValue(TextColorProperty, value);
            }
        }

        /// <summary>
        /// This writes the same Picker.TextColor that BorderColorPropertyChanged writes, so the
        /// last of the two to change decides the colour.
        /// </summary>
        private static void TextColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (LinePicker)bindable;

            view.Picker.TextColor = (Color)newValue;
        }

        /// <summary>
        /// Declared TwoWay, but nothing in this class assigns Items itself, so only outside sets
        /// reach the picker.
        /// </summary>
        public static BindableProperty ItemsProperty = BindableProperty.Create(nameof(Items), typeof(IList), typeof(LinePicker), null, BindingMode.TwoWay, null, ItemsPropertyChanged);

        public IList Items
        {
            get
            {
                return (IList)GetValue(ItemsProperty);
            }
            set
            {
                SetValue(ItemsProperty, value);
            }
        }

        /// <summary>
        /// The existing selection is kept by its position in the new list. For example, with Items
        /// [A, B, C] and SelectedItem B, the index becomes 1. If B is missing, IndexOf returns -1,
        /// which clears the picker's selection.
        /// </summary>
        private static void ItemsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (LinePicker)bindable;
            view.Picker.ItemsSource = (IList)newValue;
            if (view.SelectedItem != null && newValue != null)
                view.Picker.SelectedIndex = ((IList)newValue).IndexOf(view.SelectedItem);
        }

        /// <summary>
        /// This is not bindable. It passes straight through to the inner picker, which exists once
        /// InitializeComponent has run.
        /// </summary>
        public BindingBase ItemDisplayBinding
        {
            get { return Picker.ItemDisplayBinding; }
            set { Picker.ItemDisplayBinding = value; }
        }

        /// <summary>
        /// Every item in ItemsSource must implement IPickerObjectSelected, or the cast throws. An
        /// index of -1 (no selection) is ignored, so clearing the picker neither resets
        /// SelectedItem nor raises ElementChanged.
        /// </summary>
        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;

            if (selectedIndex != -1)
            {
                // Setting SelectedItem runs SelectedItemPropertyChanged, which writes back the
                // same index. The value does not change, so no second SelectedIndexChanged
                // follows.
                SelectedItem = (IPickerObjectSelected)picker.ItemsSource[selectedIndex];
                ElementChanged?.Invoke(this, new ChangeElementArgs()
                {
                    Item = SelectedItem
                });
            }
        }

        public event EventHandler<ChangeElementArgs> ElementChanged;
        public class ChangeElementArgs : EventArgs
        {
            public IPickerObjectSelected Item { get; set; }
        }
        public static BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(IPickerObjectSelected), typeof(Picker), propertyChanged: SelectedItemPropertyChanged, defaultBindingMode: BindingMode.OneWay);

        public IPickerObjectSelected SelectedItem
        {
            get
            {
                return (IPickerObjectSelected)GetValue(SelectedItemProperty);
            }
            set
            {
                SetValue(SelectedItemProperty, value);
            }
        }
        private static void SelectedItemPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (LinePicker)bindable;
            // If ItemsSource is null, or the item is not in it, the index is -1 and the picker
            // shows no selection.
            int index = view.Picker.ItemsSource?.IndexOf((IPickerObjectSelected)newValue) ?? -1;
            view.Picker.SelectedIndex = index;
        }

        /// <summary>
        /// This is a plain property that is read only inside RequiredFieldPropertyChanged, so it
        /// must be set before RequiredField or the title comes out null.
        /// </summary>
        public string RequiredMessage { get; set; }

        public static BindableProperty RequiredFieldProperty = BindableProperty.Create(nameof(RequiredField), typeof(bool), typeof(LinePicker), propertyChanged: RequiredFieldPropertyChanged);

        public bool RequiredField
        {
            get
            {
                return (bool)GetValue(RequiredFieldProperty);
            }
            set
            {
                SetValue(RequiredFieldProperty, value);
            }
        }
        /// <summary>
        /// When true, the picker is disabled and its title shows RequiredMessage. When false, the
        /// picker is enabled and its title shows the localized PickerSelect text. PickerTitle also
        /// writes Picker.Title, so the later change wins.
        /// </summary>
        private static void RequiredFieldPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (LinePicker)bindable;
            view.Picker.Title = ((bool)newValue) ? view.RequiredMessage : AppResources.PickerSelect;
            view.Picker.IsEnabled = !(bool)newValue;
        }

        public static BindableProperty PickerTitleProperty = BindableProperty.Create(nameof(PickerTitle), typeof(string), typeof(LinePicker), null, BindingMode.OneWay, null, PickerTitleChanged);

        public string PickerTitle
        {
            get
            {
                return (string)GetValue(PickerTitleProperty);
            }
            set
            {
                SetValue(PickerTitleProperty, value);
            }
        }

        private static void PickerTitleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (LinePicker)bindable;
            view.Picker.Title = (string)newValue;
        }
    }
}
