/*
 * Provides a login layout: a background image defined in XAML, plus a content slot that callers
 * fill through Body.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Rallanix.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginBasePage : ContentView
    {
        public LoginBasePage()
        {
            InitializeComponent();
        }

        public View Body { get => BodyContent.Content; set => BodyContent.Content = value; }
        /// <summary>
        /// Write-only; to read the current source, go through Background.Source.
        /// </summary>
        public ImageSource ImageBackground { set => background.Source = value; }

        public Image Background { get => background; }
    }
}
