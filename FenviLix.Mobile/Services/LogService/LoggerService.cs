/*
 * Reports handled errors and custom events to App Center. InitializeAnalytics starts the Analytics
 * and Crashes services, which the other methods depend on. Each LogError and RegisterCustomEvent
 * call passes its arguments straight to Crashes or Analytics.
 */
using System;
using System.Collections.Generic;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using FenviLix.Mobile.Helpers;

namespace FenviLix.Mobile.Services.LogService
{
    public class LoggerService : ILoggerService
    {

        public void InitializeAnalytics()
        {
            // Both platform secrets are passed in one semicolon-joined string, and Analytics and
            // Crashes are started together.
            AppCenter.Start(Constants.Analytics.AppSecretIOS + ";" + Constants.Analytics.AppSecretAndroid,
                typeof(Analytics), typeof(Crashes));
        }




        public void LogError(Exception ex)
        {
            Crashes.TrackError(ex);
        }

        /// <summary>
        /// The properties are sent with the error report as extra key-value data.
        /// </summary>
        public void LogError(Exception ex, Dictionary<string, string> properties)
        {
           Crashes.TrackError(ex, properties);
        }


        public void RegisterCustomEvent(string eventName,Dictionary<string, string> properties)
        {
            Analytics.TrackEvent(eventName,properties);
        }
    }
}
