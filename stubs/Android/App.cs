// Stand-in for Mono.Android's Android.App: activities run by the device stand-in, notifications.
using System;
using Android.Content;
using Android.Emulator;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public string Theme { get; set; }
        public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
    }

    public enum Result { Canceled = 0, Ok = -1 }

    public class Application
    {
        public static Context Context => AndroidDevice.Current.AppContext;
    }

    public class Activity : Context
    {
        public Intent Intent { get; internal set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        /// <summary>
        /// Create calls OnCreate with a null bundle and then OnResume, and no other lifecycle
        /// callback, unlike Android, which calls onStart between them.
        /// </summary>
        internal void Create() { OnCreate(null); OnResume(); }
        internal void SendResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public virtual void OnBackPressed() => Finish();

        /// <summary>
        /// The intent is ignored. This only marks the activity as waiting for a picked file, unlike
        /// Android, which starts the activity the intent names.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode) => AndroidDevice.Current.OpenPicker(this, requestCode);

        public void Finish()
        {
            AndroidDevice.Current.Finished(this);
        }

        public void FinishAffinity() => AndroidDevice.Current.FinishAll();
    }

    public enum NotificationImportance { Default = 3 }
    public enum NotificationDefaults { Sound = 1 }
    public enum PendingIntentFlags { CancelCurrent = 268435456 }

    public class NotificationChannel
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; }
        public string Id { get; }
        public string Name { get; }
        public string Description { get; set; }
    }

    public class Notification
    {
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }

        public override string ToString() => Title + ": " + Text;
    }

    public class PendingIntent
    {
        public Intent Intent { get; private set; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent { Intent = intent };
    }

    public class NotificationManager
    {
        public void CreateNotificationChannel(NotificationChannel channel) { }

        public void Notify(int id, Notification notification) => AndroidDevice.Current.Notify(notification);
    }
}
