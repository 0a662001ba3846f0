/*
 * Wraps a LinePicker named picker with a title label, a required marker and two message labels,
 * and exposes their look and data as bindable properties. Each bindable property has a static
 * changed callback that casts the bindable to this view and copies the new value onto the matching
 * child control. The child updates only when the property value changes, not at construction.
 * Selection flows both ways: the picker's ElementChanged event writes SelectedItem, and a value
 * bound into SelectedItem is pushed back into the picker. ItemDisplayBinding, RequiredMessage and
 * IsEnabled are plain pass-through properties that read and write the picker directly, so they
 * cannot be data-bound.
 */
using System.Collections;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rallanix.Control;
using Rallanix.Model.Entry;

using Rallanix.Resx;

namespace Rallanix.Views.Template.Entry {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickerLineView: ContentView {
        /// <summary>
        /// Colors the picker's border, not its text.
        /// </summary>
        public static BindableProperty FieldColorProperty = BindableProperty.Create(
            "FieldColor",
            typeof(Color),
            typeof (PickerLineView),
            propertyChanged: FieldColorPropertyChanged
        );
        /// <summary>
        /// One color is shared by the required marker and the title label.
        /// </summary>
        public static BindableProperty LabelColorProperty = BindableProperty.Create(
            "LabelColor",
            typeof(Color),
            typeof(PickerLineView),
            propertyChanged: LabelColorPropertyChanged
        );
        public static BindableProperty FieldBackGroudColorProperty = BindableProperty.Create(
            "FieldBackGroudColor",
            typeof(Color),
            typeof(PickerLineView),
            propertyChanged: FieldBackGroudColorPropertyChanged
        );
        public static BindableProperty AlertMessageColorProperty = BindableProperty.Create(
            "AlertMessageColor",
            typeof(Color),
            typeof(PickerLineView),
            propertyChanged: AlertMessageColorPropertyChanged
        );
        public static BindableProperty FieldProperty = BindableProperty.Create(
            "Field",
            typeof(PickerEntry),
            typeof(PickerLineView),
            propertyChanged: FieldPropertyChanged
        );
        /// <summary>
        /// Toggles only the requiredMessage label; alertLabel's visibility is not driven from here.
        /// </summary>
        public static BindableProperty ShowMessageProperty = BindableProperty.Create(
            "ShowMessage",
            typeof(bool),
            typeof(PickerLineView),
            propertyChanged: ShowMessagePropertyChanged
        );

        /// <summary>
        /// Defaults to TwoWay so that an item picked in the control reaches the bound source
        /// without setting a mode in XAML.
        /// </summary>
        public static BindableProperty SelectedItemProperty = BindableProperty.Create(
            "SelectedItem",
            typeof(IPickerObjectSelected),
            typeof(PickerLineView),
            defaultBindingMode:BindingMode.TwoWay,
            propertyChanged: SelectedItemPropertyChanged
        );
        public static BindableProperty ItemsProperty = BindableProperty.Create(
            "Items",
            typeof(IList),
            typeof(PickerLineView),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: ItemsPropertyChanged
        );
        /// <summary>
        /// Forwarded to the picker's own required flag; the visible required marker is driven
        /// separately by Field.Required.
        /// </summary>
        public static BindableProperty RequiredFieldProperty = BindableProperty.Create(
            "RequiredField",
            typeof(bool),
            typeof(PickerLineView),
            propertyChanged: RequiredFieldPropertyChanged
        );
        public static BindableProperty PickerTitleProperty = BindableProperty.Create(
            "PickerTitle",
            typeof(string),
            typeof(PickerLineView),
            propertyChanged: PickerTitleChanged
        );

        public PickerLineView() {
            InitializeComponent ();
            // Subscribed before any bindable property is set, so every element change in the
            // picker is mirrored into SelectedItem.
            picker.ElementChanged += ItemSelectedChanged;
        }
        public Color FieldColor {
            set { SetValue(FieldColorProperty, value); }
            get { return (Color)GetValue(FieldColorProperty); }
        }
        private static void FieldColorPropertyChanged(BindableObject bindable, object oldValue, object newValue) {
            PickerLineView element = (PickerLineView)bindable;
            element.picker.BorderColor = (Color)newValue;
        }
        public Color LabelColor {
            set { SetValue(LabelColorProperty, value); }
            get { return (Color)GetValue(LabelColorProperty); }
        }
        private static void LabelColorPropertyChanged(BindableObject bindable, object oldValue, object newValue) {
            PickerLineView element = (PickerLineView)bindable;
            element.required.TextColor = (Color)newValue;
            element.title.TextColor = (Color)newValue;
        }
        public Color FieldBackGroudColor {
            set { SetValue(FieldBackGroudColorProperty, value); }
            get { return (Color)GetValue(FieldBackGroudColorProperty); }
        }
        private static void FieldBackGroudColorPropertyChanged(BindableObject bindable, object oldValue, object newValue) {
            PickerLineView element = (PickerLineView)bindable;
            element.picker.BackgroundColor = (Color)newValue;
        }
        public Color AlertMessageColor {
            set { SetValue(AlertMessageColorProperty, value); }
            get { return (Color)GetValue(AlertMessageColorProperty); }
        }
        private static void AlertMessageColorPropertyChanged(BindableObject bindable, object oldValue, object newValue) {
            PickerLineView element = (PickerLineView)bindable;
            element.alertLabel.TextColor = (Color)newValue;
        }
        public PickerEntry Field {
            set { SetValue(FieldProperty, value); }
            get { return (PickerEntry)GetValue(FieldProperty); }
        }
        /// <summary>
        /// Label and required marker are read once from the entry when it is assigned, so later
        /// changes to that entry's Label or Required are not reflected.
        /// </summary>
        private static void FieldPropertyChanged(BindableObject bindable, object oldValue, object newValue) {
            PickerLineView element = (PickerLineView)bindable;
            PickerEntry newField = (PickerEntry)newValue;
            element.title.Text = newField.Label;
            element.required.IsVisible = newField.Required;
            // The lambda captures this particular entry, so each later element change in the
            // picker runs Validate on it. Every assignment to Field adds another handler alongside
            // the earlier ones.
            element.picker.ElementChanged += (sender,e)=>newField.Validate();
        }
        public bool ShowMessage {
            set { SetValue(ShowMessageProperty, value); }
            get { return (bool)GetValue(ShowMessageProperty); }
        }
        private static void ShowMessagePropertyChanged(BindableObject bindable, object oldValue, object newValue) {
            PickerLineView element = (PickerLineView)bindable;
            element.requiredMessage.IsVisible = (bool)newValue;
        }

        /// <summary>
        /// Not bindable; it is handed straight to the picker and decides how each item is shown as
        /// text.
        /// </summary>
        public BindingBase ItemDisplayBinding {
            get { return picker.ItemDisplayBinding; }
            set { picker.ItemDisplayBinding = value; }
        }

        /// <summary>
        /// Runs for every element change in the picker. It goes through the SelectedItem setter so
        /// the TwoWay binding can push the choice to the source.
        /// </summary>
        private void ItemSelectedChanged(object sender, LinePicker.ChangeElementArgs e) {
            // SetValue raises SelectedItemPropertyChanged when the value differs, which writes the
            // same item back into picker.SelectedItem.
            SelectedItem = e.Item;
        }
        public IPickerObjectSelected SelectedItem {
            set {
                SetValue(SelectedItemProperty, value);
            }
            get { return (IPickerObjectSelected)GetValue(SelectedItemProperty); }
        }
        /// <summary>
        /// Handles values set from a binding or from code. The cast means only
        /// IPickerObjectSelected items, or null, can be selected this way.
        /// </summary>
        private static void SelectedItemPropertyChanged(BindableObject bindable, object oldValue, object newValue) {
            PickerLineView element = (PickerLineView)bindable;
            element.picker.SelectedItem = (IPickerObjectSelected)newValue;
        }
        public IList Items {
            set { SetValue(ItemsProperty, value); }
            get { return (IList)GetValue(ItemsProperty); }
        }
        /// <summary>
        /// Passes the list object itself to the picker rather than a copy. Items added to or
        /// removed from that list later do not raise this callback.
        /// </summary>
        private static void ItemsPropertyChanged(BindableObject bindable, object oldValue, object newValue) {
            PickerLineView element = (PickerLineView)bindable;
            element.picker.Items = (IList)newValue;
        }
        /// <summary>
        /// Stored only on the picker, with no bindable property behind it. Setting it from a
        /// binding expression in XAML is not possible.
        /// </summary>
        public string RequiredMessage {
            get { return picker.RequiredMessage; }
            set { 
                picker.RequiredMessage = value;
            }
        }
        public bool RequiredField {
            set { SetValue(RequiredFieldProperty, value); }
            get { return (bool)GetValue(RequiredFieldProperty); }
        }
        private static void RequiredFieldPropertyChanged(BindableObject bindable, object oldValue, object newValue) {
            PickerLineView element = (PickerLineView)bindable;
            element.picker.RequiredField = (bool)newValue;
        }
        /// <summary>
        /// Reads and writes only the inner picker's IsEnabled. The view's own enabled state and the
        /// labels stay as they are.
        /// </summary>
        public bool IsEnabled {
            get { return picker.IsEnabled; }
            set { picker.IsEnabled = value; }
        }
        public string PickerTitle {
            set { SetValue(PickerTitleProperty, value); }
            get { return (string) GetValue(PickerTitleProperty); }
        }
        /// <summary>
        /// Sets the picker's title, which is separate from the title label filled from Field.Label.
        /// </summary>
        private static void PickerTitleChanged(BindableObject bindable, object oldValue, object newValue) {
            PickerLineView element = (PickerLineView)bindable;
            element.picker.PickerTitle = (string)newValue;
        }
    }
}
