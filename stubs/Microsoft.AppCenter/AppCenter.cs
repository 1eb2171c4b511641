// Stand-in for Microsoft.AppCenter, .Analytics and .Crashes (not served by any registry here): App Center is an
// outside service, so Start does nothing; errors and events go to the device log (stderr) and stay in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        private static readonly List<string> records = new List<string>();

        // Not a library member: what TrackError/TrackEvent recorded, oldest first.
        public static IReadOnlyList<string> Records
        {
            get { lock (records) return records.ToList(); }
        }

        public static void Start(string appSecret, params Type[] services)
        {
        }

        internal static void Record(string kind, string what, IDictionary<string, string> properties)
        {
            var line = $"AppCenter {kind}: {what}";
            if (properties != null && properties.Count > 0)
                line += " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
            lock (records) records.Add(line);
            Console.Error.WriteLine(line);
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
            => AppCenter.Record("event", name, properties);
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
            => AppCenter.Record("error", exception?.GetType().FullName + ": " + exception?.Message, properties);
    }
}
