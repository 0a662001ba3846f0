/*
 * Holds one shared instance with the Firebase Analytics object, the current Activity and a
 * Context, which other Android code reads through GetInstance.
 */
using Android.App;
using Android.Content;
using Firebase.Analytics;
using Rallanix.Service;
using Xamarin.Forms;

namespace Rallanix.Droid.Application
{
    public class AnalyticsSingleton
    {
        public FirebaseAnalytics Analytics { get; set; }
        public Activity Activity { get; set; }
        public Context Context { get; set; }
        private AnalyticsSingleton() {}
        public static AnalyticsSingleton GetInstance { get; } = new AnalyticsSingleton();
    }
}
