/*
 * Shows a short notification that slides up and fades in, stays for three seconds, then slides
 * down and fades out. SubscribeShowAction fills the labels, calls SetMessageType to pick the icon
 * and the colors from application resources, and runs the animations on the main thread. A tap on
 * Close hides the toast early, and the Block flag turns away calls made while a toast is running.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Rallanix.Views.Template
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToastModal : ContentView
    {
        /// <summary>
        /// Set while SubscribeShowAction is running; while it is true, further show requests return
        /// at once.
        /// </summary>
        public bool Block { get; set; } = false;

        private ImageSource _imageSource;
        public ToastModal()
        {
            InitializeComponent();
            InitCloseAction();
            // The view is its own binding context, so the ImageSource change notification reaches
            // bindings on this view.
            BindingContext = this;
        }
        public ImageSource ImageSource
        {
            get => _imageSource;
            set
            {
                _imageSource = value;
                OnPropertyChanged(nameof(ImageSource));
            }
        }
        public string Text
        {
            get
            {
                return LabelText.Text;
            }
            set
            {
                LabelText.Text = value;
            }
        }
        public string Title
        {
            get
            {
                return LabelTitle.Text;
            }
            set
            {
                LabelTitle.Text = value;
            }
        }
        /// <summary>
        /// Type here is the nested enum below, not System.Type. INFO has no case of its own, so it
        /// takes the default branch with the info icon and colors.
        /// </summary>
        public void SetMessageType(Type type)
        {
            Object color;
            Object colorBorder;
            switch (type)
            {
                case Type.SUCCESS:
                    ImageSource = ImageSource.FromFile("ico_comprobado.png");
                    Application.Current.Resources.TryGetValue("Success", out color);
                    Application.Current.Resources.TryGetValue("SuccessBorder", out colorBorder);
                    break;
                case Type.WARNING:
                    ImageSource = ImageSource.FromFile("ico_alert.png");
                    Application.Current.Resources.TryGetValue("Warning", out color);
                    Application.Current.Resources.TryGetValue("WarningBorder", out colorBorder);
                    break;
                case Type.ERROR:
                    ImageSource = ImageSource.FromFile("ico_error.png");
                    Application.Current.Resources.TryGetValue("Error", out color);
                    Application.Current.Resources.TryGetValue("ErrorBorder", out colorBorder);
                    break;                
                default:
                    ImageSource = ImageSource.FromFile("ico_info.png");
                    Application.Current.Resources.TryGetValue("Info", out color);
                    Application.Current.Resources.TryGetValue("InfoBorder", out colorBorder);
                    break;                
            }

            Body.BackgroundColor = (Color)color;
            Border.BackgroundColor = (Color)colorBorder; 
        }
        public enum Type
        {
            INFO,
            ERROR,
            SUCCESS,
            WARNING
        }

        public void InitCloseAction()
        {
            TapGestureRecognizer tap = new TapGestureRecognizer();
            // Slides 20 units down while fading out over 400 ms, then hides the view and puts
            // TranslationY back to 0.
            tap.Tapped += async (s,e) =>
            {
                await Task.WhenAll(
                    this.TranslateTo(0, 20, 400, Easing.SinInOut),
                    this.FadeTo(0, 400, Easing.SinInOut)
                );
                this.IsVisible = false;
                this.Opacity = 0;
                TranslationY = 0;
            };
            Close.GestureRecognizers.Add(tap);
        }


        public async Task SubscribeShowAction(string title, string message, Type type)
        {
            // A message that arrives while a toast is in progress is dropped, not queued.
            if (Block) return;
            Block = true;

            // The work is queued to the main thread and this call returns before it runs, so the
            // three-second wait begins alongside the 400 ms entrance: the toast is in by about 400
            // ms and starts leaving at about 3000 ms.
            Device.BeginInvokeOnMainThread(async () =>
            {
                Title = title;
                Text = message;
                SetMessageType(type);
                IsVisible = true;
                Opacity = 0;
                TranslationY = 20;
                await Task.WhenAll(
                 this.TranslateTo(0, 0, 400, Easing.SinInOut),
                 this.FadeTo(1, 400, Easing.SinInOut)                 
                );
            });

            await Task.Delay(3000);

            // If Close was tapped during the wait, the view is already hidden, so only the flag is
            // cleared.
            if (!IsVisible)
            {
                Block = false;
                return;
            }

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Task.WhenAll(
                this.TranslateTo(0, 20, 400, Easing.SinInOut),
                this.FadeTo(0, 400, Easing.SinInOut)
                );
                this.IsVisible = false;
                this.Opacity = 0;
                TranslationY = 0;
            });

            // Runs as soon as the hide is queued, so a new toast can start during the 400 ms
            // fade-out.
            Block = false;
        }
    }
}
