// Stand-in for Firebase on Android (Xamarin.Firebase.Iid, .Messaging, .Analytics).
// - FirebaseInstanceId: GetInstanceId() completes with the token the phone made (Android.Host.AndroidSystem.DeviceToken),
//   read through the Java getter getToken.
// - FirebaseMessagingService: the phone delivers messages to the app's [Service] subclass (AndroidSystem.DeliverMessage).
// - FirebaseAnalytics: an outside service; the events and user properties are recorded and written to the device log.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.OS;

namespace Firebase.Iid
{
    public sealed class FirebaseInstanceId : Java.Lang.Object
    {
        private FirebaseInstanceId()
        {
        }

        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        public Android.Gms.Tasks.Task GetInstanceId() =>
            new Android.Gms.Tasks.Task(new InstanceIdResult(AndroidSystem.DeviceToken));

        /// <summary>The task's result (Java: InstanceIdResult, read by getToken()).</summary>
        private sealed class InstanceIdResult : Java.Lang.Object
        {
            public InstanceIdResult(string token) => Token = token;

            public string Token { get; }
        }
    }
}

namespace Firebase.Messaging
{
    public sealed class RemoteMessage : Java.Lang.Object
    {
        internal RemoteMessage(IDictionary<string, string> data) => Data = data;

        public IDictionary<string, string> Data { get; }
    }

    public abstract class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public virtual void OnNewToken(string token)
        {
        }

        public virtual void OnSendError(string msgId, Java.Lang.Exception exception)
        {
        }
    }
}

namespace Firebase.Analytics
{
    public sealed class FirebaseAnalytics : Java.Lang.Object
    {
        private static readonly FirebaseAnalytics instance = new FirebaseAnalytics();

        private FirebaseAnalytics()
        {
        }

        public static FirebaseAnalytics GetInstance(Context context) => instance;

        public void LogEvent(string name, Bundle parameters)
        {
            var values = parameters?.Values.ToDictionary(p => p.Key, p => p.Value?.ToString()) ?? new Dictionary<string, string>();
            AndroidSystem.RecordAnalyticsEvent(name, values);
        }

        public void SetUserProperty(string name, string value) => AndroidSystem.RecordUserProperty(name, value);

        public static class Event
        {
            public const string Login = "login";
        }

        public static class Param
        {
            public const string Method = "method";
        }
    }
}
