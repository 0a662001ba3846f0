// Stand-in for the Xamarin.Forms.Platform.Android package: the activity that hosts a Forms
// application. LoadApplication makes it the current application, shows its MainPage in a headless
// window and starts its lifecycle (SendStart) on the main thread.
using System;
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        protected void LoadApplication(Application application)
        {
            if (!Forms.IsInitialized)
            {
                throw new InvalidOperationException("Call Forms.Init (Activity, Bundle) before LoadApplication.");
            }
            if (application == null)
            {
                throw new ArgumentNullException(nameof(application));
            }
            Xamarin.Forms.Application.SetCurrentApplication(application);
            var window = HeadlessWindow.Attach(application);
            new Handler(Looper.MainLooper).Post(() =>
            {
                application.SendStart();
                window.Started = true;
                window.ShowMainPage();
            });
        }
    }
}
