/*
 * Builds a reusable form field: an entry inside a frame, with a title, required marker,
 * description, alert label, country code label and password toggle icons. Each bindable property's
 * change callback pushes the new value straight into the named child controls, so styling can
 * arrive from XAML or bindings in any order. Assigning Field reads label, placeholder, description
 * and mask from the model, chooses keyboard or password mode from the model's runtime type name,
 * and runs the model's validation whenever the entry loses focus. Text is two-way: setting it
 * writes the entry, and typing in the entry writes it back. Handle_Focused and Handle_Unfocused
 * re-raise focus changes as the view's own events.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Rallanix.Views.Template.Entry
{
    public partial class EntryFormView : ContentView
    {
        #region [ Variables ]
        /// <summary>
        /// Raised by Handle_Focused with this view as sender and EventArgs.Empty, so subscribers
        /// get the form view rather than the inner entry and never see the original FocusEventArgs.
        /// </summary>
        public event EventHandler<EventArgs> Focused;
        public event EventHandler<EventArgs> Unfocused;
        public Model.Entry.BaseEntry _baseEntry;
        #endregion

        #region [ Constructor ]
        public EntryFormView()
        {
            InitializeComponent();

            // InitializeComponent must run first because it creates entry; this subscription is
            // what lets typed text flow back into the Text property and its two-way binding.
            this.entry.PropertyChanged += EntryPropertyChanged;
        }

        void Handle_Focused(object sender, FocusEventArgs e)
        {
            // The null-conditional call skips raising when nobody has subscribed.
            Focused?.Invoke(this, EventArgs.Empty);
        }
        void Handle_Unfocused(object sender, FocusEventArgs e)
        {
            Unfocused?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region [ Properties ]
        public Color FieldColor
        {
            get { return (Color)GetValue(FieldColorProperty); }
            set { SetValue(FieldColorProperty, value); }
        }

        /// <summary>
        /// One color is shared by the frame border, the entry tint, the country code text and both
        /// password icon tints, so they always change together.
        /// </summary>
        public static BindableProperty FieldColorProperty = BindableProperty.Create("FieldColor", typeof(Color), typeof(EntryFormView), default(Color), BindingMode.OneWay, propertyChanged: FieldColorPropertyChanged);
        static void FieldColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var entryForm = (EntryFormView)bindable;
            entryForm.frame.BorderColor = (Color)newValue;
            entryForm.entry.TintColor = (Color)newValue;
            (entryForm.countryCode).TextColor = (Color)newValue;
            entryForm.passwordColorOpen.TintColor = (Color)newValue;
            (entryForm.passwordColorClosed).TintColor = (Color)newValue;
        }

        public bool ShowLabel
        {
            get { return (bool)GetValue(ShowLabelProperty); }
            set { SetValue(ShowLabelProperty, value); }
        }

        public static BindableProperty ShowLabelProperty = BindableProperty.Create("ShowLabel", typeof(bool), typeof(EntryFormView), default(bool), BindingMode.OneWay, propertyChanged: ShowLabelPropertyChanged);
        static void ShowLabelPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var entryForm = (EntryFormView)bindable;
            // Shows or hides the whole label container in one step rather than each label inside
            // it.
            entryForm.labelContainer.IsVisible = (bool)newValue;
        }

        public Color LabelColor
        {
            get { return (Color)GetValue(LabelColorProperty); }
            set { SetValue(LabelColorProperty, value); }
        }

        public static BindableProperty LabelColorProperty = BindableProperty.Create("LabelColor", typeof(Color), typeof(EntryFormView), default(Color), BindingMode.OneWay, propertyChanged: LabelColorPropertyChanged);
        static void LabelColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var entryForm = (EntryFormView)bindable;
            // The required marker and the title always share this color.
            entryForm.required.TextColor = (Color)newValue;
            entryForm.title.TextColor = (Color)newValue;

        }

        public Color PlaceholderColor
        {
            get { return (Color)GetValue(PlaceholderColorProperty); }
            set { SetValue(PlaceholderColorProperty, value); }
        }

        public static BindableProperty PlaceholderColorProperty = BindableProperty.Create("PlaceholderColor", typeof(Color), typeof(EntryFormView), default(Color), BindingMode.OneWay, propertyChanged: PlaceholderColorPropertyChanged);
        static void PlaceholderColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var entryForm = (EntryFormView)bindable;
            (entryForm.entry).PlaceholderColor = (Color)newValue;
        }

        public Color DescriptionColor
        {
            get { return (Color)GetValue(DescriptionColorProperty); }
            set { SetValue(DescriptionColorProperty, value); }
        }

        public static BindableProperty DescriptionColorProperty = BindableProperty.Create("DescriptionColor", typeof(Color), typeof(EntryFormView), default(Color), BindingMode.OneWay, propertyChanged: DescriptionColorPropertyChanged);
        static void DescriptionColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var entryForm = (EntryFormView)bindable;
            entryForm.description.TextColor = (Color)newValue;
            
        }

        public Color FieldBackGroudColor
        {
            get { return (Color)GetValue(FieldBackGroudColorProperty); }
            set { SetValue(FieldBackGroudColorProperty, value); }
        }

        /// <summary>
        /// Fills the frame's background; the frame's border is set separately by FieldColor.
        /// </summary>
        public static BindableProperty FieldBackGroudColorProperty = BindableProperty.Create("FieldBackGroudColor", typeof(Color), typeof(EntryFormView), default(Color), BindingMode.OneWay, propertyChanged: FieldBackGroudColorPropertyChanged);
        static void FieldBackGroudColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var entryForm = (EntryFormView)bindable;
            entryForm.frame.BackgroundColor = (Color)newValue;
        }

        public Color AlertMessageColor
        {
            get { return (Color)GetValue(AlertMessageColorProperty); }
            set { SetValue(AlertMessageColorProperty, value); }
        }

        public static BindableProperty AlertMessageColorProperty = BindableProperty.Create("AlertMessageColor", typeof(Color), typeof(EntryFormView), default(Color), BindingMode.OneWay, propertyChanged: AlertMessageColorPropertyChanged);
        static void AlertMessageColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var entryForm = (EntryFormView)bindable;
            entryForm.alertLabel.TextColor = (Color)newValue;
            // The alert color is also applied as the tint of selectRow, so the alert text and that
            // icon match.
            entryForm.selectRow.TintColor = (Color)newValue;

        }

        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        /// <summary>
        /// Field assignment also writes entry.Placeholder, so whichever of Placeholder or Field is
        /// set last decides the text shown.
        /// </summary>
        public static BindableProperty PlaceholderProperty = BindableProperty.Create("Placeholder", typeof(string), typeof(EntryFormView), "", BindingMode.OneWay, propertyChanged: PlaceholderPropertyChanged);
        static void PlaceholderPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // A null Placeholder is passed to the entry as null.
            var entryForm = (EntryFormView)bindable;
            (entryForm.entry).Placeholder = newValue?.ToString();
        }

        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }

        public static BindableProperty MaskProperty = BindableProperty.Create("Mask", typeof(string), typeof(EntryFormView), "", BindingMode.OneWay, propertyChanged: MaskPropertyChanged);
        static void MaskPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var entryForm = (EntryFormView)bindable;
            (entryForm.entry).Behaviors.Clear();
            if (newValue != null)
            {
                (entryForm.entry).Behaviors.Add(new Behaviors.MaskedBehavior { Mask = (string)newValue });
            }
        }

        public Model.Entry.BaseEntry Field
        {
            get { return (Model.Entry.BaseEntry)GetValue(FieldProperty); }
            set { SetValue(FieldProperty, value); }
        }

        public static BindableProperty FieldProperty = BindableProperty.Create("Field", typeof(Model.Entry.BaseEntry), typeof(EntryFormView), null, BindingMode.OneWay, propertyChanged: FieldPropertyChanged);
        static void FieldPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var entryForm = (EntryFormView)bindable;
            // Every later step reads through this dynamic value, so a Field type that lacks Label,
            // Required, Placeholder, Description, Mask or Validate fails at runtime, not at
            // compile time. Setting Field to null leaves the view as it was.
            if (newValue == null)
            {
                return;
            }
            // Read through dynamic so any model type exposing the same member names works without
            // a shared compile-time interface.
            dynamic baseEntry = newValue;

            entryForm.title.Text = baseEntry.Label;
            // The dynamic value must be a bool at runtime, since it is assigned to IsVisible.
            entryForm.required.IsVisible = baseEntry.Required;
            entryForm.entry.Placeholder = baseEntry.Placeholder;

            // The description is only filled and shown when the model has one; a null description
            // leaves the label's text and visibility unchanged.
            if (baseEntry.Description != null)
            {
                entryForm.description.Text = baseEntry.Description;
                entryForm.description.IsVisible = true;
            }

            // Branches test the full runtime type name with Contains and are tried in order, so
            // only the first match applies; for example a type named PhoneEntry gets the telephone
            // keyboard and the country code label.
            if (newValue.GetType().ToString().Contains("EmailEntry"))
            {
                (entryForm.entry).Keyboard = Keyboard.Email;
            }
            else if (newValue.GetType().ToString().Contains("CardEntry") || newValue.GetType().ToString().Contains("NumberEntry") || newValue.GetType().ToString().Contains("DoubleEntry") || newValue.GetType().ToString().Contains("ZipCodeEntry"))
            {
                (entryForm.entry).Keyboard = Keyboard.Numeric;
            }
            else if (newValue.GetType().ToString().Contains("PhoneEntry"))
            {
                // The country code text comes from the app resources, not from the model.
                entryForm.countryCode.Text = Resx.AppResources.CountryCodePhone;
                entryForm.countryCode.IsVisible = true;
                (entryForm.entry).Keyboard = Keyboard.Telephone;
            }
            else if (newValue.GetType().ToString().Contains("PasswordEntry") || newValue.GetType().ToString().Contains("PasswordLoginEntry"))
            {
                (entryForm.entry).IsPassword = true;
                (entryForm.passwordOepn).IsVisible = true;
            }

            // Any earlier mask behavior is removed before the new field's mask is added, so
            // reassigning Field leaves only the current mask on the entry. Setting Mask later
            // clears every behavior, including this one.
            foreach (var mask in (entryForm.entry).Behaviors.OfType<Behaviors.MaskedBehavior>().ToList())
            {
                (entryForm.entry).Behaviors.Remove(mask);
            }
            // The model's mask is added after the old masks are removed, so the entry carries at
            // most this one mask behavior from Field.
            if (baseEntry.Mask != null)
            {
                IList<Behavior> list = (entryForm.entry).Behaviors;
                list.Add(new Behaviors.MaskedBehavior { Mask = baseEntry.Mask });
            }
            (entryForm.entry).Unfocused += new EventHandler<FocusEventArgs>((sender, e) =>
            {
                // Calls the captured model's Validate each time the entry loses focus; the result
                // is shown only when ShowMessage changes and copies Field.Message.
                baseEntry.Validate();
            });
        }

        public bool ShowMessage
        {
            get { return (bool)GetValue(ShowMessageProperty); }
            set { SetValue(ShowMessageProperty, value); }
        }

        public static BindableProperty ShowMessageProperty = BindableProperty.Create("ShowMessage", typeof(bool), typeof(EntryFormView), default(bool), BindingMode.OneWay, propertyChanged: ShowMessagePropertyChanged);
        static void ShowMessagePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var entryForm = (EntryFormView)bindable;
            // The alert text is copied only at this moment, so a Message change on the model is
            // not shown until ShowMessage is set again.
            entryForm.requiredMessage.IsVisible = (bool)newValue;
            // While Field is not yet set, the text is cleared.
            entryForm.alertLabel.Text = entryForm.Field?.Message;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// TwoWay by default so a bound view model receives what the user types without declaring
        /// the mode in XAML.
        /// </summary>
        public static BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(EntryFormView), null, BindingMode.TwoWay, propertyChanged: TextChangedProperty);
        /// <summary>
        /// Writing entry.Text raises EntryPropertyChanged, which sets Text back to the same string;
        /// the bindable property ignores an equal value, so the round trip stops, e.g. typing "ab"
        /// sets Text to "ab" once.
        /// </summary>
        static void TextChangedProperty(BindableObject bindable, object oldValue, object newValue)
        {
            var entryForm = (EntryFormView)bindable;
            (entryForm.entry).Text = (string)newValue;
        }

        void EntryPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes of the entry's Text property are copied; other property changes on the
            // entry are ignored.
            if (e.PropertyName == Control.RoundedEntry.TextProperty.PropertyName)
            {
                this.Text = (sender as Control.EntryPlus).Text;
            }
        }

        /// <summary>
        /// Not a bindable property: it reads and writes the inner entry directly and raises no
        /// change notification.
        /// </summary>
        public bool SMSCode
        {
            get { return entry.SmsCode; }
            set { entry.SmsCode = value; }
        }

        void Password_Tapped(object sender, EventArgs e)
        {
            // Each tap flips masking; the open icon is visible while text is masked and the closed
            // icon while it is shown, so exactly one icon appears, e.g. after one tap from masked,
            // text is visible and only passwordClosed shows.
            entry.IsPassword = !entry.IsPassword;
            passwordOepn.IsVisible = entry.IsPassword;
            passwordClosed.IsVisible = !entry.IsPassword;
        }
        #endregion
    }
}
