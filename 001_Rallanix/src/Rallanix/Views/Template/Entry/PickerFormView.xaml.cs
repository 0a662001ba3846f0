using Rallanix.Control;
using Rallanix.Model.Entry;
using Rallanix.Resx;
using System.Collections;
using Xamarin.Forms;

namespace Rallanix.Views.Template.Entry
{
    public partial class PickerFormView : ContentView
    {

        public PickerFormView()
        {
            // InitializeComponent must run before subscribing, because picker is assigned by it
            // and would still be null otherwise.
            InitializeComponent();
            // This handler copies each picker change into SelectedItem. Because SelectedItem binds
            // TwoWay by default, the choice reaches the form's bound source through this path.
            picker.ElementChanged += ItemSelectedChanged;
        }

        #region Color

        /// <summary>
        /// Traking Color Property Definitions
        /// </summary>
        public static readonly BindableProperty FieldColorProperty = BindableProperty.Create("FieldColor", typeof(Color), typeof(PickerFormView), null, BindingMode.OneWay, null, new BindableProperty.BindingPropertyChangedDelegate(FieldColorPropertyChanged), null, null, null);

        /// <summary>
        /// Gets or sets the color of the view.
        /// </summary>
        /// <value>The color of the view.</value>
        public Color FieldColor
        {
            get { return (Color)GetValue(FieldColorProperty); }
            set { SetValue(FieldColorProperty, value); }
        }

        /// <summary>
        /// Property Changed Methode
        /// </summary>
        /// <param name="bindable">Binding.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        private static void FieldColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            PickerFormView self = (PickerFormView)bindable;
            // FieldColor feeds the picker border only. The label colours are set through
            // LabelColor.
            self.picker.BorderColor = (Color)newValue;
        }
        #endregion

        #region LabelColor

        /// <summary>
        /// The default is null, so for a Color property BindableProperty falls back to
        /// default(Color). The callback only fires once a value is set, and until then the labels
        /// keep their Paragraph2 style colour.
        /// </summary>
        public static readonly BindableProperty LabelColorProperty = BindableProperty.Create("LabelColor", typeof(Color), typeof(PickerFormView), null, BindingMode.OneWay, null, new BindableProperty.BindingPropertyChangedDelegate(LabelColorPropertyChanged), null, null, null);

        public Color LabelColor
        {
            get { return (Color)GetValue(LabelColorProperty); }
            set { SetValue(LabelColorProperty, value); }
        }

        private static void LabelColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            PickerFormView self = (PickerFormView)bindable;
            // The asterisk and the title are tinted together so that the mandatory marker matches
            // the label text.
            self.required.TextColor = (Color)newValue;
            self.title.TextColor = (Color)newValue;
        }

        #endregion

        #region Color

        /// <summary>
        /// Traking Color Property Definitions
        /// </summary>
        public static readonly BindableProperty FieldBackGroudColorProperty = BindableProperty.Create("FieldBackGroudColor", typeof(Color), typeof(PickerFormView), null, BindingMode.OneWay, null, new BindableProperty.BindingPropertyChangedDelegate(FieldBackGroudColorPropertyChanged), null, null, null);

        /// <summary>
        /// Gets or sets the Back Ground color of the view.
        /// </summary>
        /// <value>The color of the view.</value>
        public Color FieldBackGroudColor
        {
            get { return (Color)GetValue(FieldBackGroudColorProperty); }
            set { SetValue(FieldBackGroudColorProperty, value); }
        }

        /// <summary>
        /// Property Changed Methode
        /// </summary>
        /// <param name="bindable">Binding.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        private static void FieldBackGroudColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            PickerFormView self = (PickerFormView)bindable;
            // This overrides the Transparent background set on the picker in XAML.
            self.picker.BackgroundColor = (Color)newValue;
        }
        #endregion

        #region AlertMessageColor

        /// <summary>
        /// Traking Properties for AlertMessage
        /// </summary>
        public static readonly BindableProperty AlertMessageColorProperty = BindableProperty.Create("AlertMessageColor",
                                                                                    typeof(Color), typeof(PickerFormView),
                                                                                    propertyChanged: AlertMessageColorPropertyChanged);
        /// <summary>
        /// AlertMessage View
        /// </summary>
        public Color AlertMessageColor
        {
            get { return (Color)GetValue(AlertMessageColorProperty); }
            set { SetValue(AlertMessageColorProperty, value); }
        }

        /// <summary>
        /// AlertMessage View Color Changed
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        static void AlertMessageColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            PickerFormView self = (PickerFormView)bindable;
            self.alertLabel.TextColor = (Color)newValue;
            // The icon tint must change with the message text, or the exclamation image keeps its
            // own colour while the text changes.
            self.selectRow.TintColor = (Color)newValue;
        }
        #endregion

        #region Picker


        /// <summary>
        /// Definitions for Property items
        /// </summary>
        public static readonly BindableProperty FieldProperty =
            BindableProperty.Create("Field", typeof(PickerEntry), typeof(PickerFormView), propertyChanged: FieldPropertyChanged);

        /// <summary>
        /// Field View
        /// </summary>
        public PickerEntry Field
        {
            get { return (PickerEntry)GetValue(FieldProperty); }
            set { SetValue(FieldProperty, value); }
        }

        static void FieldPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // newValue may be null, for example when the binding context is cleared, and then
            // nothing is applied.
            var arg = (PickerEntry)newValue;
            var mySelf = (PickerFormView)bindable;
            if (arg == null)
                return;
            mySelf.title.Text = arg.Label;
            mySelf.required.IsVisible = arg.Required;
            // Each assignment of Field adds another handler to picker.ElementChanged, and earlier
            // handlers are not removed, so they keep validating the PickerEntry they captured.
            // Validate is never called until the user changes the picker.
            mySelf.picker.ElementChanged += (sender, e) => arg.Validate();
        }
        #endregion

        #region ShowMessage

        /// <summary>
        /// Traking Properties for ShowMessage
        /// </summary>
        public static readonly BindableProperty ShowMessageProperty = BindableProperty.Create("ShowMessage",
                                                                                    typeof(bool), typeof(PickerFormView),
                                                                                    propertyChanged: ShowMessagePropertyChanged);

        /// <summary>
        /// ShowMessage View
        /// </summary>
        public bool ShowMessage
        {
            get { return (bool)GetValue(ShowMessageProperty); }
            set { SetValue(ShowMessageProperty, value); }
        }

        /// <summary>
        /// ShowMessage View Changed 
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        static void ShowMessagePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            PickerFormView self = (PickerFormView)bindable;
            // This only toggles the warning row. Deciding when a choice is missing is left to
            // whoever binds ShowMessage.
            self.requiredMessage.IsVisible = (bool)newValue;
        }
        #endregion

        #region "Styles"

        /// <summary>
        /// Display binding for the picker items
        /// </summary>
        public BindingBase ItemDisplayBinding
        {
            // This property is plain CLR forwarding, not a BindableProperty, so only a direct
            // assignment can set it.
            get { return picker.ItemDisplayBinding; }
            set { picker.ItemDisplayBinding = value; }
        }
        #endregion

        #region ItemSelect

        /// <summary>
        /// Rules to follow when Item Selected Changed 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemSelectedChanged(object sender, RoundedPicker.ChangeElementArgs e)
        {
            // Setting SelectedItem runs SelectedItemPropertyChanged, which writes the same item
            // back into picker.SelectedItem. No change event fires when the value is equal, so
            // this does not loop.
            SelectedItem = e.Item;
        }
        #endregion

        #region SelectedItem

        /// <summary>
        /// Entity which contains the ID and their label Item for the Binding Picker
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem",
                                                                                typeof(IPickerObjectSelected), typeof(PickerFormView),
                                                                                propertyChanged: SelectedItemPropertyChanged,
                                                                                defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the Entity selected item.
        /// </summary>
        /// <value>The item.</value>
        public IPickerObjectSelected SelectedItem
        {
            get { return (IPickerObjectSelected)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>
        /// When Changed the SelectedItem
        /// </summary>
        /// <param name="bindable">The bindable.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        static void SelectedItemPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var mySelf = (PickerFormView)bindable;
            // A null value reaches the picker unchanged and clears its selection.
            mySelf.picker.SelectedItem= (IPickerObjectSelected)newValue;
        }
        #endregion

        #region Item

        /// <summary>
        /// Entity Items for the Binding Picker
        /// </summary>
        public static readonly BindableProperty ItemsProperty = BindableProperty.Create("Items", typeof(IList),
                                                                           typeof(PickerFormView), propertyChanged: ItemsPropertyChanged,
                                                                           defaultBindingMode: BindingMode.TwoWay);
        /// <value>The items.</value>
        public IList Items
        {
            get { return (IList)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        static void ItemsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var mySelf = (PickerFormView)bindable;
            // The list is handed straight to the picker, so the picker and the bound source hold
            // the same IList instance.
            mySelf.picker.Items = (IList)newValue;
        }
        #endregion

        #region RequiredMessage

        /// <summary>
        /// Gets or sets the required message.
        /// </summary>
        /// <value>The required message.</value>
        public string RequiredMessage
        {
            get
            {
                // This property is not a BindableProperty and keeps no state of its own. A XAML
                // binding cannot target it; it only forwards to the picker.
                return picker.RequiredMessage;
            }
            set
            {
                picker.RequiredMessage = value;
            }
        }
        #endregion

        #region RequiredField

        /// <summary>
        /// Traking Properties for Required Field
        /// </summary>
        public static readonly BindableProperty RequiredFieldProperty =
            BindableProperty.Create("RequiredField", typeof(bool), typeof(PickerFormView), propertyChanged: RequiredFieldPropertyChanged);

        /// <summary>
        /// Required Field View
        /// </summary>
        public bool RequiredField
        {
            get { return (bool)GetValue(RequiredFieldProperty); }
            set { SetValue(RequiredFieldProperty, value); }
        }

        /// <summary>
        /// Set up the Required Field property
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        static void RequiredFieldPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var mySelf = (PickerFormView)bindable;
            // Only the picker's flag is set here. The visible asterisk is driven by
            // Field.Required, not by this property.
            mySelf.picker.RequiredField = ((bool)newValue);
        }
        #endregion

        #region Methodes
        /// <summary>
        /// This member hides VisualElement.IsEnabled with "new" semantics. A binding or a
        /// base-class reference to IsEnabled goes to the base property and skips the picker; only a
        /// call through a PickerFormView reference reaches the picker.
        /// </summary>
        public bool IsEnabled
        {
            get { return picker.IsEnabled; }
            set { picker.IsEnabled = value; }
        }
        #endregion
    }
}
