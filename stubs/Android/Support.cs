// Stand-in for the Android Support library's NotificationCompat, as the head builds notifications.
using Android.App;
using Android.Content;

namespace Android.Support.V4.App
{
    public static class NotificationCompat
    {
        public class Builder
        {
            readonly Notification notification = new Notification();

            public Builder(Context context, string channelId) { }

            /// <summary>
            /// Only title, text and content intent are kept. Icon, style, defaults and auto-cancel
            /// are ignored.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetStyle(BigTextStyle style) => this;
            public Builder SetDefaults(int defaults) => this;
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            public Notification Build() => notification;
        }

        public class BigTextStyle
        {
            public BigTextStyle BigText(string text) => this;
        }
    }
}
