/*
 * Implements the shared analytics interface on Android; SetCurrentScreen reports the screen name
 * to Firebase through the Analytics object and Activity held in AnalyticsSingleton.
 */
using System.Collections.Generic;
using Rallanix.Droid.Application;
using Rallanix.Service;
using Device = Xamarin.Forms.Device;

namespace Rallanix.Droid.Service
{
    public class AnalyticsService : IFirebaseAnalyticsService
    {
        public AnalyticsService()
        {
        }


        public void LogEvent(string eventId)
        {
          
        }
        public void LogEvent(string eventId, string paramName, string value)
        {
           
        }
        public void SetUserId(string userId)
        {
           
        }
        public void LogEvent(string eventId, IDictionary<string, string> parameters)
        {
           
        }
        public void SetCurrentScreen(string screenName)
        {
            // A null screen name returns early instead of reaching Firebase.
            if (screenName == null)
            {
                return;
            }
            // AnalyticsSingleton must already hold Analytics and Activity here; the null class
            // override lets Firebase use the Activity's class name.
            AnalyticsSingleton.GetInstance.Analytics.SetCurrentScreen(AnalyticsSingleton.GetInstance.Activity, screenName, null);
        }
    }
}
