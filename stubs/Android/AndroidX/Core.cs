// Stand-in for AndroidX Core (Xamarin.AndroidX.Core): NotificationCompat.Builder builds the notification,
// NotificationManagerCompat.Notify posts it to the phone, ContextCompat.GetColor reads a color of the app.
using Android.App;
using Android.Content;
using Android.Host;

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public abstract class Style : Java.Lang.Object
        {
        }

        public class BigTextStyle : Style
        {
            internal string Text { get; private set; }

            public BigTextStyle BigText(string cs)
            {
                Text = cs;
                return this;
            }
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Notification notification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            /// <summary>
            /// SetSmallIcon, SetColor, SetPriority, SetGroup and SetStyle store nothing here, so a
            /// BigTextStyle's text never reaches the notification; in AndroidX they set the built
            /// notification's fields.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;

            public Builder SetColor(int argb) => this;

            public Builder SetAutoCancel(bool autoCancel)
            {
                notification.AutoCancel = autoCancel;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            public Builder SetPriority(int pri) => this;

            public Builder SetGroup(string groupKey) => this;

            public Builder SetStyle(Style style) => this;

            public Builder SetChannelId(string channelId)
            {
                notification.ChannelId = channelId;
                return this;
            }

            /// <summary>
            /// Each call returns the same instance, so setters called after Build still change an
            /// already built notification, unlike AndroidX, which builds a new one.
            /// </summary>
            public Notification Build() => notification;
        }
    }

    public sealed class NotificationManagerCompat : Java.Lang.Object
    {
        private NotificationManagerCompat()
        {
        }

        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();

        public void Notify(int id, Notification notification) => AndroidSystem.Post(id, notification);
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id)
        {
            var package = AndroidSystem.Package;
            return package.ResolveColor("@color/" + package.NameOf("color", id));
        }
    }
}
