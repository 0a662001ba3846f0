using Android.App;
using Android.OS;
using Rallanix.Droid;

namespace Rallanix.Droid
{
    /// <summary>
    /// NoHistory drops this screen from the back stack once MainActivity starts, so Back never
    /// returns to the splash.
    /// </summary>
    [Activity(MainLauncher = true, NoHistory = true)]
    public class SplashActivity : Android.App.Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Check if the activity was started from the launcher intent
            if (!IsTaskRoot
                && Intent.HasCategory(Android.Content.Intent.CategoryLauncher)
                && Intent.Action != null && Intent.Action.Equals(Android.Content.Intent.ActionMain))
            {
                // Just finish the task to avoid launching a new instance and returning it back on following presses on launchers button.
                Finish();
                return;
            }

            // Launch the MainActivity
            StartActivity(typeof(MainActivity));
        }
    }
}
