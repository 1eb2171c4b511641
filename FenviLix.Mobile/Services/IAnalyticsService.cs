/*
 * Logs analytics events by id, or by name with string properties, and logs navigation by view
 * model type and the sign-in event. It also sets user properties, where the value comes before the
 * name.
 */
using System;
using System.Collections.Generic;

namespace FenviLix.Mobile.Services
{
    public interface IAnalyticsService
    {
        void LogEvent(string eventId);
        void LogEvent(string eventName, IDictionary<string, string> properties);
        void LogNavigationEvent(Type viewModelType);
        void SetUserProperty(string value, string name);
        void RegisterSigninEvent();
    }
}
