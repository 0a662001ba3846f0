/*
 * A reusable multi-line input control that passes its bindable properties on to the inner XAML
 * elements. Color properties recolor the frame border, the labels, the editor background and the
 * alert icon. Field fills the title, required marker and description from an entry model, and
 * ShowMessage toggles the validation message. Text is synced both ways: setting Text writes into
 * the inner editor, and every property change the editor raises copies its text back. Losing focus
 * in the editor makes the model validate itself.
 */
using System;
using System.ComponentModel;
using Rallanix.Effect;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.Template.Entry
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditorFormView : ContentView
    {
        public EditorFormView()
        {
            InitializeComponent();

            // Fires for every editor property, not only Text, so Text is reassigned on focus or
            // size changes too; setting an unchanged value raises no new change, which stops the
            // Text round trip from looping.
            editor.PropertyChanged += EntryPropertyChanged;
        }

        public static BindableProperty FieldColorProperty = BindableProperty.Create(propertyName: "FieldColor", returnType: typeof(Color), 
                                   declaringType: typeof(EditorFormView), propertyChanged: FieldColorPropertyChanged);

        public Color FieldColor
        {
            get => (Color)GetValue(FieldColorProperty);
            set => SetValue(FieldColorProperty, value);
        }

        private static void FieldColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var editorForm = (EditorFormView)bindable;
            editorForm.frame.BorderColor = (Color)newValue;
        }

        /// <summary>
        /// One color serves both the title and the required marker.
        /// </summary>
        public static BindableProperty LabelColorProperty = BindableProperty.Create("LabelColor", typeof(Color), typeof(EditorFormView), null, propertyChanged: LabelColorPropertyChanged);

        public Color LabelColor
        {
            get => (Color)GetValue(LabelColorProperty);
            set => SetValue(LabelColorProperty, value);
        }

        private static void LabelColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var editorForm = (EditorFormView)bindable;
            editorForm.required.TextColor = (Color)newValue;
            editorForm.title.TextColor = (Color)newValue;
        }

        public static BindableProperty FieldBackGroudColorProperty = BindableProperty.Create("FieldBackGroudColor", typeof(Color), typeof(EditorFormView), null, propertyChanged: FieldBackGroudColorPropertyChanged);

        public Color FieldBackGroudColor
        {
            get => (Color)GetValue(FieldBackGroudColorProperty);
            set => SetValue(FieldBackGroudColorProperty, value);
        }

        private static void FieldBackGroudColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var editorForm = (EditorFormView)bindable;
            editorForm.editor.BackgroundColor = (Color)newValue;
        }

        /// <summary>
        /// The alert label text and the selectRow icon tint share this color.
        /// </summary>
        public static BindableProperty AlertMessageColorProperty = BindableProperty.Create("AlertMessageColor", typeof(Color), typeof(EditorFormView), null, propertyChanged: AlertMessageColorPropertyChanged);

        public Color AlertMessageColor
        {
            get => (Color)GetValue(AlertMessageColorProperty);
            set => SetValue(AlertMessageColorProperty, value);
        }

        private static void AlertMessageColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var editorForm = (EditorFormView)bindable;
            editorForm.alertLabel.TextColor = (Color)newValue;
            editorForm.selectRow.TintColor = (Color)newValue;
        }

        public static BindableProperty FieldProperty = BindableProperty.Create("Field", typeof(Model.Entry.BaseEntry), typeof(EditorFormView), null, propertyChanged: FieldPropertyChanged);

        public Model.Entry.BaseEntry Field
        {
            get => (Model.Entry.BaseEntry)GetValue(FieldProperty);
            set => SetValue(FieldProperty, value);
        }

        private static void FieldPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var editor = (EditorFormView)bindable;
            // Setting Field to null leaves the view as it was.
            if (newValue == null)
                return;
            editor.title.Text = ((Model.Entry.BaseEntry)newValue).Label;
            editor.required.IsVisible = ((Model.Entry.BaseEntry)newValue).Required;
            // dynamic lets Validate be resolved at run time against the entry's actual type.
            dynamic baseEntry = newValue;
            // Description text and visibility change only when the new entry has one, so an
            // earlier description stays if a later entry's Description is null.
            if (((Model.Entry.BaseEntry)newValue).Description != null)
            {
                editor.description.Text = ((Model.Entry.BaseEntry)newValue).Description;
                editor.description.IsVisible = true;
            }

            // Each non-null Field assignment adds another handler without removing earlier ones;
            // after two assignments, leaving the editor validates both entries.
            editor.editor.Unfocused += (sender, e) => {
                baseEntry.Validate();
            };
        }

        public static BindableProperty ShowMessageProperty = BindableProperty.Create("ShowMessage", typeof(bool), typeof(EditorFormView), null, propertyChanged: ShowMessagePropertyChanged);

        public bool ShowMessage
        {
            get => (bool)GetValue(ShowMessageProperty);
            set => SetValue(ShowMessageProperty, value);
        }

        static void ShowMessagePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var editorForm = (EditorFormView)bindable;
            editorForm.requiredMessage.IsVisible = (bool)newValue;
            // The message is read from Field only when ShowMessage changes, so a later change to
            // Field.Message is not shown until the next toggle; with no Field the text becomes
            // null.
            editorForm.alertLabel.Text = editorForm.Field?.Message;
        }

        /// <summary>
        /// TwoWay by default, so text typed into the editor reaches the bound source without an
        /// explicit binding mode.
        /// </summary>
        public static BindableProperty TextProperty = BindableProperty.Create(propertyName: "Text", returnType: typeof(string),
                                                      declaringType: typeof(EditorFormView),defaultBindingMode: BindingMode.TwoWay, propertyChanged: TextChangedProperty);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        static void TextChangedProperty(BindableObject bindable, object oldValue, object newValue)
        {
            var entry = (EditorFormView)bindable;
            entry.editor.Text = (string)newValue;
        }

        void EntryPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Copies the editor's text into Text; TextChangedProperty then writes the same string
            // back into the editor, which leaves it unchanged and raises nothing further.
            Text = ((Editor)sender).Text;
        }
    }
}
