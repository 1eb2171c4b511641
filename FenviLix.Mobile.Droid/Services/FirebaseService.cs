/*
 * Receives Firebase Cloud Messaging callbacks as an Android service. The title and body of a data
 * message are shown as a local notification. Tapping it opens SplashActivity with a
 * HasNotification extra, which SplashActivity passes on to MainActivity. New device tokens are
 * saved in the settings service, and receive and send errors go to the resolved logger service.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Firebase.Messaging;
using static FenviLix.Mobile.Helpers.Constants;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Settings;
using FenviLix.Mobile.ViewModels.Base;

namespace FenviLix.Mobile.Droid.Services
{
    #region FirebaseService Class
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class FirebaseService : FirebaseMessagingService
    {
        #region FirebaseMessagingService Methods
        public override void OnMessageReceived(RemoteMessage message)
        {
            base.OnMessageReceived(message);
            string body = string.Empty;
            string title = string.Empty;
            try
            {
                // TryGetValue sets the value of a missing key to null, so a payload without a
                // title or body yields null there rather than the empty string.
                message.Data.TryGetValue("title", out title);
                message.Data.TryGetValue("body", out body);

                SendLocalNotification(title, body);
            }
            catch (System.Exception ex)
            {
                // Failures are written to the Android log and to the app logger, and are not
                // rethrown.
                Log.Error("Debug", $"Error OnMessageReceived: {ex.Message}");
                var loggerService = Locator.Instance.Resolve<ILoggerService>();
                loggerService.LogError(new System.Exception($"Error OnMessageReceived: {ex.Message}"));
            }
        }
        #endregion

        #region private members

        /// <summary>
        /// Creates a notification inside the status bar
        /// </summary>
        /// <param name="title">message title</param>
        /// <param name="body">message body</param>
        private void SendLocalNotification(string title, string body)
        {
            var intent = new Intent(this, typeof(SplashActivity));
            intent.AddFlags(ActivityFlags.ClearTop);
            intent.PutExtra("HasNotification", true);

            // A random request code keeps this pending intent apart from earlier ones, and OneShot
            // lets it be used only once.
            var requestCode = new System.Random().Next();
            var pendingIntent = PendingIntent.GetActivity(this, requestCode, intent, PendingIntentFlags.OneShot);

            var notificationBuilder = new AndroidX.Core.App.NotificationCompat.Builder(this)
                .SetContentTitle(title)
                .SetSmallIcon(Resource.Drawable.ic_notification)
                .SetColor(AndroidX.Core.Content.ContextCompat.GetColor(this, Resource.Color.colorPrimary))
                .SetContentText(body)
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent)
                .SetPriority((int)NotificationImportance.Default)
                .SetGroup("Default_Group")
                .SetStyle(new AndroidX.Core.App.NotificationCompat.BigTextStyle().BigText(body)); // Allow multiline body

            // On API 26 and later the notification is posted to a named channel.
            if ((int)Build.VERSION.SdkInt >= 26)
            {
                notificationBuilder.SetChannelId(Notifications.NotificationChannelName);
            }

            var notificationManager = AndroidX.Core.App.NotificationManagerCompat.From(this);
            // Every notification uses id 0, so a new message replaces the one already shown.
            notificationManager.Notify(0, notificationBuilder.Build());
        }
        #endregion

        public override void OnNewToken(string token)
        {
            Log.Info("newToken", "newToken received");

            var settingsService = Locator.Instance.Resolve<ISettingsService>();
            // Each new token overwrites the stored device token.
            settingsService.DeviceToken = token;
        }

        public override void OnSendError(string error, Java.Lang.Exception ex)
        {
            // Any failure to resolve or use the logger is swallowed so the base handler still
            // runs.
            try
            {
                var loggerService = Locator.Instance.Resolve<ILoggerService>();
                loggerService.LogError(new System.Exception(error));
            }
            catch (System.Exception)
            {
            }
            base.OnSendError(error, ex);
        }
    }
    #endregion
}
