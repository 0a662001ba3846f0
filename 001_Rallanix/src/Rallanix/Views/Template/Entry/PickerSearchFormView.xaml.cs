/*
 * Provides a Xamarin.Forms picker field: a title with a required marker, a tappable row showing
 * the current choice, and a validation message, each colored through its own bindable property.
 * Field supplies the title, the required flag and the first row text, and Items supplies the
 * choices. A tap opens a PickerSelectionPage modally, filled with the current Items and holding
 * this view as its protocol, and then disables the view. The page reports back through SetSelected
 * or EnableView, which re-enable the view. SetSelected also sets SelectedItem, which rewrites the
 * row text and validates Field.
 */
using Rallanix.Effect;
using Rallanix.Model.Entry;
using Rallanix.Resx;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.Template.Entry
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickerSearchFormView : ContentView, PickerProtocol
    {
        /// <summary>
        /// Row text shown when SelectedItem becomes null; an empty string unless a caller sets it.
        /// </summary>
        public string DefaultText { get; set; } = "";

        /// <summary>
        /// Backing store for RequiredMessage, the row text shown while RequiredField is true.
        /// </summary>
        private string _required;

        public PickerSearchFormView()
        {
            InitializeComponent();
        }

        #region FieldColorProperty
        /// <summary>
        /// One color drives the frame border, the selectRow tint and the row text together, so
        /// those three always change as a group.
        /// </summary>
        public static BindableProperty FieldColorProperty = BindableProperty.Create(
           propertyName: "FieldColor",
           returnType: typeof(Color),
           declaringType: typeof(PickerSearchFormView),
           defaultValue: null,
           defaultBindingMode: BindingMode.TwoWay,
           validateValue: null,
           propertyChanged: FieldColorPropertyChanged);

        public Color FieldColor
        {
            get { return (Color)GetValue(FieldColorProperty); }
            set { SetValue(FieldColorProperty, value); }
        }
        private static void FieldColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (PickerSearchFormView)bindable;
            control.frame.BorderColor = (Color)newValue;
            control.selectRow.TintColor = (Color)newValue;
            control.entryLabel.TextColor = (Color)newValue;
        }
        #endregion FieldColorProperty

        #region LabelColorProperty
        /// <summary>
        /// Colors the title and the required marker with the same value.
        /// </summary>
        public static BindableProperty LabelColorProperty = BindableProperty.Create(
          propertyName: "LabelColor",
          returnType: typeof(Color),
          declaringType: typeof(PickerSearchFormView),
          defaultValue: null,
          defaultBindingMode: BindingMode.TwoWay,
          validateValue: null,
          propertyChanged: LabelColorPropertyChanged);

        public Color LabelColor
        {
            get { return (Color)GetValue(LabelColorProperty); }
            set { SetValue(LabelColorProperty, value); }
        }
        private static void LabelColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (PickerSearchFormView)bindable;
            control.required.TextColor = (Color)newValue;
            control.title.TextColor = (Color)newValue;
        }
        #endregion LabelColorProperty

        #region FieldBackGroudColorProperty
        /// <summary>
        /// Only the frame's background follows this property; the title and message areas keep
        /// their own background.
        /// </summary>
        public static BindableProperty FieldBackGroudColorProperty = BindableProperty.Create(
          propertyName: "FieldBackGroudColor",
          returnType: typeof(Color),
          declaringType: typeof(PickerSearchFormView),
          defaultValue: null,
          defaultBindingMode: BindingMode.TwoWay,
          validateValue: null,
          propertyChanged: FieldBackGroudColorPropertyChanged);

        public Color FieldBackGroudColor
        {
            get { return (Color)GetValue(FieldBackGroudColorProperty); }
            set { SetValue(FieldBackGroudColorProperty, value); }
        }
        private static void FieldBackGroudColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (PickerSearchFormView)bindable;
            control.frame.BackgroundColor = (Color)newValue;
        }
        #endregion FieldBackGroudColorProperty

        #region AlertMessageColorProperty
        /// <summary>
        /// Colors the alert label and the exclamation icon together so the validation message reads
        /// as one unit.
        /// </summary>
        public static BindableProperty AlertMessageColorProperty = BindableProperty.Create(
         propertyName: "AlertMessageColor",
         returnType: typeof(Color),
         declaringType: typeof(PickerSearchFormView),
         defaultValue: null,
         defaultBindingMode: BindingMode.TwoWay,
         validateValue: null,
         propertyChanged: AlertMessageColorPropertyChanged);

        public Color AlertMessageColor
        {
            get { return (Color)GetValue(AlertMessageColorProperty); }
            set { SetValue(AlertMessageColorProperty, value); }
        }
        private static void AlertMessageColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (PickerSearchFormView)bindable;
            control.alertLabel.TextColor = (Color)newValue;
            control.exclamation.TintColor = (Color)newValue;

        }
        #endregion AlertMessageColorProperty

        #region FieldProperty
        public static BindableProperty FieldProperty = BindableProperty.Create(
          propertyName: "Field",
          returnType: typeof(PickerEntry),
          declaringType: typeof(PickerSearchFormView),
          defaultValue: null,
          defaultBindingMode: BindingMode.TwoWay,
          validateValue: null,
          propertyChanged: FieldPropertyChanged);

        public PickerEntry Field
        {
            get { return (PickerEntry)GetValue(FieldProperty); }
            set { SetValue(FieldProperty, value); }
        }
        /// <summary>
        /// Copies the entry's Label into the title and shows the required marker only when Required
        /// is true.
        /// </summary>
        private static void FieldPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (PickerSearchFormView)bindable;
            var value = (PickerEntry)newValue;
            control.title.Text = value.Label;
            control.required.IsVisible = value.Required;
            // The row starts with the entry's own placeholder; for example, a Placeholder of null
            // shows the localized AppResources.PickerSelect text instead.
            control.entryLabel.Text = value.Placeholder != null ? value.Placeholder : AppResources.PickerSelect;
        }
        #endregion FieldProperty

        #region ShowMessageProperty
        /// <summary>
        /// Drives only the visibility of requiredMessage; the colors of its parts come from
        /// AlertMessageColor.
        /// </summary>
        public static BindableProperty ShowMessageProperty = BindableProperty.Create(
         propertyName: "ShowMessage",
         returnType: typeof(bool),
         declaringType: typeof(PickerSearchFormView),
         defaultValue: null,
         defaultBindingMode: BindingMode.TwoWay,
         propertyChanged: ShowMessagePropertyChanged);

        public bool ShowMessage
        {
            get { return (bool)GetValue(ShowMessageProperty); }
            set { SetValue(ShowMessageProperty, value); }
        }
        private static void ShowMessagePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (PickerSearchFormView)bindable;
            control.requiredMessage.IsVisible = (bool)newValue;

        }
        #endregion ShowMessageProperty

        #region SelectedItemProperty
        /// <summary>
        /// OneWayToSource means the view pushes each selection out to the bound source and never
        /// reads a selection back from it.
        /// </summary>
        public static BindableProperty SelectedItemProperty = BindableProperty.Create(
         propertyName: "SelectedItem",
         returnType: typeof(IPickerObjectSelected),
         declaringType: typeof(PickerSearchFormView),
         defaultValue: null,
         defaultBindingMode: BindingMode.OneWayToSource,
         propertyChanged: SelectedItemPropertyChanged);

        public IPickerObjectSelected SelectedItem
        {
            get { return (IPickerObjectSelected)GetValue(SelectedItemProperty); }
            set
            {
                SetValue(SelectedItemProperty, value);
            }
        }
        private static void SelectedItemPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (PickerSearchFormView)bindable;
            // A null selection shows DefaultText, and any other selection shows its
            // PickerDescription.
            if (newValue == null)
                control.entryLabel.Text = control.DefaultText;
            else
                control.entryLabel.Text = ((IPickerObjectSelected)newValue).PickerDescription;

            // Validation runs after every change of selection, so a bound Field sees the new
            // value; with no Field set, the null-conditional call skips validation.
            control.Field?.Validate();
        }
        #endregion SelectedItemProperty

        #region ItemsProperty
        public static BindableProperty ItemsProperty = BindableProperty.Create(
        propertyName: nameof(Items),
        returnType: typeof(IEnumerable<IPickerObjectSelected>),
        declaringType: typeof(PickerSearchFormView),
        defaultValue: default(IEnumerable<IPickerObjectSelected>),
        defaultBindingMode: BindingMode.OneWay,
        propertyChanged: OnItemsSourceChanged);

        /// <summary>
        /// Moves the CollectionChanged subscription from the old collection to the new one, so only
        /// the currently bound collection stays subscribed.
        /// </summary>
        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (oldValue is INotifyCollectionChanged observableOld)
            {
                observableOld.CollectionChanged -= MappedIdentifiers_CollectionChanged;
            }

            if (newValue is INotifyCollectionChanged observableNew)
            {
                observableNew.CollectionChanged += MappedIdentifiers_CollectionChanged;
            }
        }

        internal static void MappedIdentifiers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        #endregion ItemsProperty

        #region Items
        public IEnumerable<IPickerObjectSelected> Items
        {
            get { return (IEnumerable<IPickerObjectSelected>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }
        #endregion Items

        /// <summary>
        /// A plain property, not a bindable one, so changing it does not refresh the row; the new
        /// text appears only the next time RequiredField changes.
        /// </summary>
        public String RequiredMessage { get => _required; set => _required = value; }

        #region RequiredFieldProperty
        /// <summary>
        /// True shows RequiredMessage dimmed and disables the whole view; false restores
        /// placeholder text at full opacity and re-enables it.
        /// </summary>
        public static BindableProperty RequiredFieldProperty = BindableProperty.Create(
          propertyName: "RequiredField",
          returnType: typeof(bool),
          declaringType: typeof(PickerFormView),
          defaultValue: null,
          defaultBindingMode: BindingMode.TwoWay,
          validateValue: null,
          propertyChanged: RequiredFieldPropertyChanged);

        public bool RequiredField
        {
            get { return (bool)GetValue(RequiredFieldProperty); }
            set { SetValue(RequiredFieldProperty, value); }
        }

        private static void RequiredFieldPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (PickerSearchFormView)bindable;
            // Uses the view's own Placeholder property, not the one on Field. For example, false
            // with Placeholder null gives AppResources.PickerSelect, and true gives
            // RequiredMessage, whatever it holds at that moment.
            control.entryLabel.Text = (bool)newValue ? control.RequiredMessage : control.Placeholder != null ? control.Placeholder : AppResources.PickerSelect;
            control.entryLabel.Opacity = (bool)newValue ? 0.5 : 1;
            // Because RequiredField writes IsEnabled directly, a later SetSelected or EnableView
            // re-enables the view even while RequiredField is still true.
            control.IsEnabled = !(bool)newValue;

        }
        #endregion RequiredFieldProperty

        String placeholder;
        /// <summary>
        /// Plain property read only by RequiredFieldPropertyChanged, so setting it alone does not
        /// change the row text.
        /// </summary>
        public String Placeholder { get => placeholder; set => placeholder = value; }


        private async void OpenSelection_Tapped(object sender, EventArgs e)
        {
            PickerSelectionPage page = new PickerSelectionPage();
            // With no Items bound, the tap does nothing and the view stays enabled.
            if (Items == null) return;
            // Clearing before AddRange means the page lists the Items as they are at this tap,
            // with nothing left from earlier contents.
            page.ListComplete.Clear();
            page.ListComplete.AddRange(Items);
            // The page calls back through this reference, to SetSelected or EnableView, which is
            // the only path that re-enables the view after this handler.
            page.protocol = this;
            await this.Navigation.PushModalAsync(page);
            // Runs only after the modal push completes, and keeps the view disabled until the page
            // calls back.
            this.IsEnabled = false;
        }

        public void SetSelected(IPickerObjectSelected objectSelected)
        {
            // Re-enables first, so the view is usable again even when the assignment below changes
            // nothing.
            this.IsEnabled = true;
            // Bindable properties fire their changed callback only when the value differs, so
            // choosing the already-selected item again neither rewrites the row nor re-runs
            // validation.
            this.SelectedItem = objectSelected;
        }

        /// <summary>
        /// Re-enables the view without touching SelectedItem, for ending a selection that made no
        /// choice.
        /// </summary>
        public void EnableView()
        {
            this.IsEnabled = true;
        }
    }
}
