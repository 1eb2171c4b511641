using System;
using System.Collections.Generic;
using Android.OS;
using Firebase.Analytics;
using Plugin.CurrentActivity;
using FenviLix.Mobile.Services;

namespace FenviLix.Mobile.Droid.Services
{
    public class AnalyticsService : IAnalyticsService
    {
        /// <summary>
        /// Resolved once per service instance from the current activity's application context.
        /// </summary>
        private readonly FirebaseAnalytics _fireBaseAnalyticsInstance = FirebaseAnalytics.GetInstance(CrossCurrentActivity.Current.AppContext);

        public void LogEvent(string eventId)
            => LogEvent(eventId, null);

        /// <summary>
        /// Logs an event
        /// </summary>
        /// <param name="eventName">Event name</param>
        /// <param name="properties">Properties to be added within the event</param>
        public void LogEvent(string eventName, IDictionary<string, string> properties)
        {
            // With no properties the event is sent with no parameters at all.
            if (properties == null)
            {
                _fireBaseAnalyticsInstance.LogEvent(eventName, null);
                return;
            }

            var bundle = new Bundle();

            // Each pair goes under its own key. For example, {A:1, B:2} is logged as A=1, B=2.
            foreach (var prop in properties)
            {
                bundle.PutString(prop.Key, prop.Value);
            }

            _fireBaseAnalyticsInstance.LogEvent(eventName, bundle);
        }

        /// <summary>
        /// Logs a navigation event
        /// </summary>
        /// <param name="viewModelType">View Model to be used</param>
        public void LogNavigationEvent(Type viewModelType)
        {
            // A null type logs nothing.
            if (viewModelType != null)
            {
                var viewModelName = viewModelType.Name;
                // For example, "LoginViewModel" gives the view name "LoginView".
                var viewName = viewModelName.Replace("ViewModel", "View");

                var eventName = "Navigation";
                var properties = new Dictionary<string, string>
                {
                    {
                        "ViewModel", viewModelName
                    },
                    {
                        "View", viewName
                    }
                };

                LogEvent(eventName, properties);
            }
        }

        /// <summary>
        /// Sets a user property
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="name">name</param>
        public void SetUserProperty(string value, string name)
        {
            _fireBaseAnalyticsInstance.SetUserProperty(name, value);
        }

        public void RegisterSigninEvent()
        {
            var bundle = new Bundle();
            bundle.PutString(FirebaseAnalytics.Param.Method, "Brirenia_login");
            _fireBaseAnalyticsInstance.LogEvent(FirebaseAnalytics.Event.Login, bundle);
        }
    }
}
