/*
 * Wraps an Editor inside a frame, both declared in the XAML part, and exposes bindable properties
 * whose changed callbacks copy new values onto those inner controls. Each callback casts the
 * bindable to RoundedEditor before touching editor or frame. Text flows both ways: setting Text
 * pushes it into the editor, and the editor's PropertyChanged handler copies the editor's Text
 * back, keeping a TwoWay binding in step with typing.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RoundedEditor : ContentView
    {
        public RoundedEditor()
        {
            // InitializeComponent must run first because it creates the editor field that the next
            // line subscribes to.
            InitializeComponent();
            // The handler fires for every editor property change, not only Text, and each time
            // copies the editor's Text into this control.
            this.editor.PropertyChanged += editorPropertyChanged;
        }

        #region Placeholder

        public string Placeholder
        {
            set => SetValue(PlaceholderProperty, value);
            get => (string)GetValue(PlaceholderProperty);
        }

        public static BindableProperty PlaceholderProperty =
            BindableProperty.Create("Placeholder", typeof(string), typeof(RoundedEditor), "", BindingMode.OneWay, null, PlaceholderPropertyChanged);

        /// <summary>
        /// Calls ToString on the new value; a null value is passed through as null.
        /// </summary>
        static void PlaceholderPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (RoundedEditor)bindable;
            control.editor.Placeholder = newValue?.ToString();
        }

        #endregion

        #region BorderColor

        public Color BorderColor
        {
            set => SetValue(BorderColorProperty, value);
            get => (Color)GetValue(BorderColorProperty);
        }

        public static BindableProperty BorderColorProperty =
            BindableProperty.Create("BorderColor", typeof(Color), typeof(RoundedEditor), null, BindingMode.OneWay, null, BorderColorPropertyChanged);

        static void BorderColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (RoundedEditor)bindable;
            // One color drives both the frame outline and the editor's text, so the two cannot be
            // set separately through this control.
            control.frame.BorderColor = (Color)newValue;
            control.editor.TextColor = (Color)newValue;
        }

        #endregion

        #region PlaceholderColor

        public Color PlaceholderColor
        {
            set => SetValue(PlaceholderColorProperty, value);
            get => (Color)GetValue(PlaceholderColorProperty);
        }

        /// <summary>
        /// Gray is the default, but the changed callback runs only when a value is set, so the
        /// editor keeps its own placeholder color until then.
        /// </summary>
        public static BindableProperty PlaceholderColorProperty =
            BindableProperty.Create("PlaceholderColor", typeof(Color), typeof(RoundedEditor), Color.Gray, BindingMode.OneWay, null, BackgroundColorPropertyChanged);

        /// <summary>
        /// Registered as the PlaceholderColor callback, it sets only the editor's placeholder
        /// color.
        /// </summary>
        static void BackgroundColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (RoundedEditor)bindable;
            control.editor.PlaceholderColor = (Color)newValue;
        }

        #endregion

        #region BackgroundColor

        public Color BackgroundColor
        {
            set => SetValue(BackgroundColorProperty, value);
            get => (Color)GetValue(BackgroundColorProperty);
        }

        public static BindableProperty BackgroundColorProperty =
            BindableProperty.Create("BackgroundColor", typeof(Color), typeof(RoundedEditor), Color.Black, BindingMode.OneWay, null, BackgroundPropertyChanged);

        static void BackgroundPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (RoundedEditor)bindable;
            // Only the frame is painted; the editor's own background is left as it is.
            control.frame.BackgroundColor = (Color)newValue;
        }

        #endregion

        #region Text

        public string Text
        {
            set => SetValue(TextProperty, value);
            get => (string)GetValue(TextProperty);
        }

        /// <summary>
        /// TwoWay lets text typed into the editor reach a bound source through
        /// editorPropertyChanged.
        /// </summary>
        public static BindableProperty TextProperty =
            BindableProperty.Create("Text", typeof(string), typeof(RoundedEditor), null, BindingMode.TwoWay, null, TextChangedProperty);

        static void TextChangedProperty(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (RoundedEditor)bindable;
            control.editor.Text = (string)newValue;
        }

        void editorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // When the editor's Text equals the current Text, SetValue raises no change, so the
            // round trip Text to editor.Text to Text stops after one pass instead of looping.
            this.Text = ((Editor)sender).Text;
        }

        #endregion
    }
}
