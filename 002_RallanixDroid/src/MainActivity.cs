/*
 * Sets up the Android head before the shared Forms app runs. The assembly attributes register the
 * custom renderer for EntryPlus and an effect under the "Rallanix" group. OnCreate initializes
 * Essentials, Forms and the dialogs plugin, names the cache, fills the analytics singleton and
 * registers the phone and analytics services, and only then loads App.
 */
using Acr.UserDialogs;
using Android.App;
using Android.OS;
using Firebase.Analytics;
using MonkeyCache.FileStore;
using Rallanix.Control;
using Rallanix.Droid.Application;
using Rallanix.Droid.Effects;
using Rallanix.Droid.Renderer;
using Rallanix.Droid.Service;
using Rallanix.Service;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(EntryPlus), typeof(CustomEntryRender))]
[assembly: ResolutionGroupName("Rallanix")]
[assembly: ExportEffect(typeof(ITintImage), "TintImage")]

namespace Rallanix.Droid
{
    /// <summary>
    /// Started by SplashActivity; hosts the Forms app once the platform and the plugins are set up.
    /// </summary>
    [Activity(Label = "Rallanix")]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);
            UserDialogs.Init(this);
            // The MonkeyCache file store names its cache folder from ApplicationId, so it is set
            // before any Barrel call from the shared code.
            Barrel.ApplicationId = "Rallanix";

            // PhoneService and AnalyticsService read these without null checks.
            AnalyticsSingleton.GetInstance.Activity = this;
            AnalyticsSingleton.GetInstance.Context = ApplicationContext;
            AnalyticsSingleton.GetInstance.Analytics = FirebaseAnalytics.GetInstance(this);

            DependencyService.Register<IPhoneService, PhoneService>();
            DependencyService.Register<IFirebaseAnalyticsService, AnalyticsService>();

            // Kept last, so that Forms, the plugins and the registered services are all ready
            // before any code of App runs.
            LoadApplication(new App());
        }
    }
}
