// Stand-in for Android's notification types (Android.App.Notification, NotificationChannel, NotificationImportance,
// NotificationManager, PendingIntent, PendingIntentFlags). Posted notifications go to the phone
// (Android.Host.AndroidSystem.Notifications); a PendingIntent fires by starting its activity.
using System;
using Android.Content;
using Android.Host;

namespace Android.App
{
    public enum NotificationImportance
    {
        Default = 3
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }

        public string Name { get; }

        public NotificationImportance Importance { get; }

        public string Description { get; set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        internal NotificationManager()
        {
        }

        public void CreateNotificationChannel(NotificationChannel channel) => AndroidSystem.Channels[channel.Id] = channel;
    }

    /// <summary>What NotificationCompat.Builder.Build() makes; the phone shows its title and text.</summary>
    public class Notification : Java.Lang.Object
    {
        internal string Title { get; set; }

        internal string Text { get; set; }

        internal string ChannelId { get; set; }

        internal bool AutoCancel { get; set; }

        internal PendingIntent ContentIntent { get; set; }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        private readonly Context context;
        private readonly Intent intent;
        private readonly PendingIntentFlags flags;
        private bool sent;

        private PendingIntent(Context context, Intent intent, PendingIntentFlags flags)
        {
            this.context = context;
            this.intent = intent;
            this.flags = flags;
        }

        /// <summary>
        /// The request code is ignored and every call makes a new PendingIntent, so no two share a
        /// sent state; Android hands back the existing PendingIntent for a matching request code
        /// and intent.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(context, intent, flags);

        /// <summary>Starts the activity (PendingIntent.send()); a OneShot intent fires once only.</summary>
        public void Send()
        {
            // A second Send of a OneShot intent throws InvalidOperationException here, where
            // Android throws PendingIntent.CanceledException.
            if (sent && flags.HasFlag(PendingIntentFlags.OneShot))
                throw new InvalidOperationException("PendingIntent.CanceledException: a OneShot intent was already sent");
            sent = true;
            context.StartActivity(intent);
        }
    }
}
