/*
 * Declares analytics event logging with no parameters, one key-value pair or a dictionary of
 * parameters, plus setting the user id.
 */
using System.Collections.Generic;

namespace EllaRen.Services.FireBase
{
    public interface IFirebaseAnalytics
    {
        void LogEvent(string eventId);

        void LogEvent(string eventId, string key, object value);

        void LogEvent(string eventId, IDictionary<string, object> parameters);

        void SetUserId(string userId);
    }
}
