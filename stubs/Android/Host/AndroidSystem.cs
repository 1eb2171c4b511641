// Not an Android API: the host side of the phone's stand-in, through which the phone (stubs/Phone) and the tests
// play Android's part for the app: start it, deliver pushes, open notifications, answer dialogs, render elements.
//
//   namespace Android.Host
//   public static class AndroidSystem
//     void Launch(Assembly app, Bundle extras = null)   starts the app afresh: makes its personal folder if missing,
//                                                       reads its package (manifest, resources),
//                                                       creates the [Activity(MainLauncher = true)] activity with an
//                                                       Intent (extras = null: none) and runs its OnCreate. The thread
//                                                       and SynchronizationContext it runs on are the main thread.
//     IReadOnlyList<Activity> Activities                the activity stack, top last. Context.StartActivity(intent)
//                                                       starts a new instance of the intent's activity (ClearTop first
//                                                       finishes an instance already there and all above it); a
//                                                       NoHistory activity leaves the stack when it starts another.
//     void DeliverNewIntent(Intent intent)              hands the intent to the top running activity of its class
//                                                       (OnNewIntent), as Android does for a single-top launch.
//     IReadOnlyList<PostedNotification> Notifications   what NotificationManagerCompat.Notify posted (same id replaces).
//     void OpenNotification(PostedNotification n)       a tap: removes it (auto-cancel) and fires its PendingIntent.
//     void DeliverMessage(IDictionary<string,string> d) Firebase delivers a message: the app's [Service]
//                                                       FirebaseMessagingService gets OnMessageReceived with Data = d
//                                                       (on the calling thread).
//     string DeviceToken { get; set; }                  the FCM token the phone made (GetInstanceId's getToken).
//     IList<object> Dialogs                             pending alerts (Xamarin.Forms.Internals.AlertArguments) and
//                                                       action sheets (ActionSheetArguments), oldest first; the phone
//                                                       answers with args.SetResult(...) and removes them.
//     void EnsureRenderer(VisualElement element)        the element is shown: marks it platform-enabled (a page's
//                                                       alerts wait for that) and creates (once) the renderer
//                                                       [assembly: ExportRenderer] registers for its type, with the top
//                                                       activity as Context, and sets its Element. LoadApplication
//                                                       calls it for the application's MainPage whenever that is set.
//     IVisualElementRenderer GetRenderer(VisualElement element)   that renderer, or null.
//     string ResourceName(string type, int id)          the name of the app's resource of that type ("drawable")
//                                                       with that id (what an ImageView holds), or null.
//     IReadOnlyList<KeyValuePair<string, IReadOnlyDictionary<string,string>>> AnalyticsEvents
//     IReadOnlyDictionary<string,string> AnalyticsUserProperties     what FirebaseAnalytics recorded.
//   public sealed class PostedNotification { int Id; string Title; string Text; string ChannelId; bool AutoCancel;
//                                            PendingIntent PendingIntent }
// The device log (Android.Util.Log, Firebase Analytics) is written to standard error as "L/tag: message".
// Posting a notification is also reported through Xamarin.Essentials.DeviceActions.Report.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Firebase.Messaging;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Android.Host
{
    public sealed class PostedNotification
    {
        internal PostedNotification(int id, Notification notification)
        {
            Id = id;
            Title = notification.Title;
            Text = notification.Text;
            ChannelId = notification.ChannelId;
            AutoCancel = notification.AutoCancel;
            PendingIntent = notification.ContentIntent;
        }

        public int Id { get; }

        public string Title { get; }

        public string Text { get; }

        public string ChannelId { get; }

        public bool AutoCancel { get; }

        public PendingIntent PendingIntent { get; }
    }

    public static class AndroidSystem
    {
        // Pixels per device unit of the phone's screen (1080 x 1920 pixels, 360 x 640 units).
        internal const double Density = 3;

        private static readonly List<Activity> activities = new List<Activity>();
        private static readonly List<PostedNotification> notifications = new List<PostedNotification>();
        private static readonly List<KeyValuePair<string, IReadOnlyDictionary<string, string>>> analyticsEvents =
            new List<KeyValuePair<string, IReadOnlyDictionary<string, string>>>();
        private static readonly Dictionary<string, string> userProperties = new Dictionary<string, string>();
        private static readonly Dictionary<string, int> frameworkIds = new Dictionary<string, int>();
        private static readonly object dialogWatcher = new object();
        private static ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers =
            new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        private static string deviceToken;

        internal static readonly Dictionary<string, NotificationChannel> Channels = new Dictionary<string, NotificationChannel>();

        internal static AppPackage Package { get; private set; }

        internal static SynchronizationContext MainContext { get; private set; }

        public static IReadOnlyList<Activity> Activities => activities;

        public static IReadOnlyList<PostedNotification> Notifications => notifications;

        public static IList<object> Dialogs { get; } = new List<object>();

        public static string DeviceToken
        {
            get => deviceToken ?? (deviceToken = "fcm-" + Guid.NewGuid().ToString("N"));
            set => deviceToken = value;
        }

        public static IReadOnlyList<KeyValuePair<string, IReadOnlyDictionary<string, string>>> AnalyticsEvents => analyticsEvents;

        public static IReadOnlyDictionary<string, string> AnalyticsUserProperties => userProperties;

        public static void Launch(Assembly app, Bundle extras = null)
        {
            activities.Clear();
            notifications.Clear();
            Channels.Clear();
            Dialogs.Clear();
            analyticsEvents.Clear();
            userProperties.Clear();
            renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
            MainContext = SynchronizationContext.Current ?? new SynchronizationContext();
            // The app's own folder (its personal folder) exists from installation on, as on a phone.
            System.IO.Directory.CreateDirectory(System.Environment.GetFolderPath(
                System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.DoNotVerify));
            Package = new AppPackage(app);
            var application = new Android.App.Application();
            Android.App.Application.Context = application;

            var launcher = app.GetTypes().FirstOrDefault(t =>
                typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException($"{app.GetName().Name} declares no [Activity(MainLauncher = true)]");
            var intent = new Intent(application, launcher);
            if (extras != null)
                intent.PutExtras(extras);
            StartActivity(intent);
        }

        internal static void StartActivity(Intent intent)
        {
            var type = intent.Component;
            if (intent.Flags.HasFlag(ActivityFlags.ClearTop))
            {
                var index = activities.FindLastIndex(a => a.GetType() == type);
                while (index >= 0 && activities.Count > index)
                    Finish(activities[activities.Count - 1]);
            }

            var previous = activities.LastOrDefault();
            var attribute = type.GetCustomAttribute<ActivityAttribute>();
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Attach(intent, attribute?.Theme ?? Package.ApplicationTheme);
            activities.Add(activity);
            activity.PerformCreate();

            if (previous != null && previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true && activities.Contains(previous))
                Finish(previous);
        }

        public static void DeliverNewIntent(Intent intent) =>
            activities.Last(a => a.GetType() == intent.Component).PerformNewIntent(intent);

        internal static void FinishAll()
        {
            while (activities.Count > 0)
                Finish(activities[activities.Count - 1]);
        }

        private static void Finish(Activity activity)
        {
            activities.Remove(activity);
            activity.PerformDestroy();
        }

        internal static void Post(int id, Notification notification)
        {
            var posted = new PostedNotification(id, notification);
            var index = notifications.FindIndex(n => n.Id == id);
            if (index >= 0)
                notifications[index] = posted;
            else
                notifications.Add(posted);
            DeviceActions.Report($"Notification posted: {posted.Title} - {posted.Text}");
        }

        public static void OpenNotification(PostedNotification notification)
        {
            if (notification.AutoCancel)
                notifications.Remove(notification);
            notification.PendingIntent?.Send();
        }

        public static void DeliverMessage(IDictionary<string, string> data)
        {
            var service = Package.Assembly.GetTypes().First(t =>
                typeof(FirebaseMessagingService).IsAssignableFrom(t) && t.IsDefined(typeof(ServiceAttribute)));
            ((FirebaseMessagingService)Activator.CreateInstance(service)).OnMessageReceived(new RemoteMessage(data));
        }

        internal static void WatchDialogs()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(dialogWatcher, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(dialogWatcher, Page.ActionSheetSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(dialogWatcher, Page.AlertSignalName, (page, args) => Dialogs.Add(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(dialogWatcher, Page.ActionSheetSignalName, (page, args) => Dialogs.Add(args));
        }

        public static void EnsureRenderer(VisualElement element)
        {
            element.IsPlatformEnabled = true;
            if (renderers.TryGetValue(element, out _))
                return;
            // Looked up once per element, even when making its renderer fails; none registered is remembered as null.
            renderers.Add(element, null);
            var handler = Registrar.Registered.GetHandlerTypeForObject(element);
            if (handler == null || !typeof(IVisualElementRenderer).IsAssignableFrom(handler))
                return;
            var renderer = (IVisualElementRenderer)Activator.CreateInstance(handler, activities.Last());
            renderers.AddOrUpdate(element, renderer);
            renderer.SetElement(element);
        }

        public static IVisualElementRenderer GetRenderer(VisualElement element) =>
            renderers.TryGetValue(element, out var renderer) ? renderer : null;

        public static string ResourceName(string type, int id) => Package?.NameOf(type, id);

        // Framework resources ("android:id/search_plate") get ids of the phone's own, the same for the same name.
        internal static int FrameworkId(string typeAndName)
        {
            lock (frameworkIds)
            {
                if (!frameworkIds.TryGetValue(typeAndName, out var id))
                    frameworkIds[typeAndName] = id = 0x01020100 + frameworkIds.Count;
                return id;
            }
        }

        internal static int WriteLog(char level, string tag, string message)
        {
            Console.Error.WriteLine($"{level}/{tag}: {message}");
            return 0;
        }

        internal static void RecordAnalyticsEvent(string name, IReadOnlyDictionary<string, string> parameters)
        {
            analyticsEvents.Add(new KeyValuePair<string, IReadOnlyDictionary<string, string>>(name, parameters));
            WriteLog('I', "FA", $"Logging event: {name}, params: {{{string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value))}}}");
        }

        internal static void RecordUserProperty(string name, string value)
        {
            userProperties[name] = value;
            WriteLog('I', "FA", $"Setting user property: {name}, {value}");
        }
    }
}
