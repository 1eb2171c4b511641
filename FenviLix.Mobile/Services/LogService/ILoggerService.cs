/*
 * Initializes analytics, logs exceptions with optional string properties, and records named custom
 * events with properties.
 */
using System;
using System.Collections.Generic;

namespace FenviLix.Mobile.Services.LogService
{
    public interface ILoggerService
    {
        void InitializeAnalytics();
        void LogError(Exception ex);
        void LogError(Exception ex, Dictionary<string, string> properties);
        void RegisterCustomEvent(string eventName, Dictionary<string, string> properties);
    }
}
