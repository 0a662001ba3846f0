// Stand-in for the Xamarin.Firebase.Analytics package: one analytics instance per app that keeps
// the screen last set on it.
using Android.App;
using Android.Content;

namespace Firebase.Analytics
{
    public sealed class FirebaseAnalytics : Java.Lang.Object
    {
        private static readonly FirebaseAnalytics instance = new FirebaseAnalytics();

        private FirebaseAnalytics()
        {
        }

        public string CurrentScreen { get; private set; }

        public static FirebaseAnalytics GetInstance(Context context)
        {
            return instance;
        }

        public void SetCurrentScreen(Activity activity, string screenName, string screenClassOverride)
        {
            CurrentScreen = screenName;
        }
    }
}
