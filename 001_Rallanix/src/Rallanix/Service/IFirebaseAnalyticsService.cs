/*
 * Analytics calls from the shared code. The three LogEvent overloads send an event with no
 * parameter, one named parameter or several.
 */
using System.Collections.Generic;

namespace Rallanix.Service
{
    /// <summary>
    /// Analytics of the platform head.
    /// </summary>
    public interface IFirebaseAnalyticsService
    {
        void LogEvent(string eventId);
        void LogEvent(string eventId, string paramName, string value);
        void LogEvent(string eventId, IDictionary<string, string> parameters);
        void SetUserId(string userId);
        void SetCurrentScreen(string screenName);
    }
}
