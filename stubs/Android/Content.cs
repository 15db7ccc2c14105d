// Stand-in for Mono.Android's Android.Content, Android.Net and Java.IO members the head calls.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Emulator;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        public const string ConnectivityService = "connectivity";

        /// <summary>
        /// Any name other than NotificationService gives a new ConnectivityManager, where Android
        /// returns null for a name it does not support.
        /// </summary>
        public object GetSystemService(string name) =>
            name == NotificationService ? new NotificationManager() : (object)new Net.ConnectivityManager();

        public void StartActivity(Intent intent) => AndroidDevice.Current.Post(() => AndroidDevice.Current.Start(intent));
    }

    [Flags]
    public enum ActivityFlags { NewTask = 268435456 }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";

        public Intent(Context context, Type type) { Component = type; }
        public Intent(string action, Net.Uri uri = null) { Action = action; Data = uri; }

        public string Action { get; }
        public Type Component { get; }
        public Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public ClipData ClipData { get; set; }
        public Intent Target { get; private set; }
        public ActivityFlags Flags { get; private set; }

        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        /// <summary>
        /// The extra is dropped, and Android would store it on the intent.
        /// </summary>
        public Intent PutExtra(string name, bool value) => this;
        public Intent SetDataAndType(Net.Uri data, string type) { Data = data; Type = type; return this; }

        public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser) { Target = target };
    }

    public class ClipData
    {
        readonly List<Item> items = new List<Item>();

        public ClipData(IEnumerable<Net.Uri> uris)
        {
            foreach (var uri in uris)
                items.Add(new Item { Uri = uri });
        }

        public int ItemCount => items.Count;
        public Item GetItemAt(int index) => items[index];

        public class Item
        {
            public Net.Uri Uri { get; internal set; }
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
}

namespace Android.Net
{
    public class Uri
    {
        readonly System.Uri uri;

        Uri(System.Uri uri) { this.uri = uri; }

        public string Scheme => uri.Scheme;
        public string Host => uri.Host;
        public string Path => System.Uri.UnescapeDataString(uri.AbsolutePath);

        public static Uri Parse(string text) => new Uri(new System.Uri(text));
        public static Uri FromFile(Java.IO.File file) => new Uri(new System.Uri(System.IO.Path.GetFullPath(file.ToString())));

        public string GetQueryParameter(string name)
        {
            foreach (var pair in uri.Query.TrimStart('?').Split('&'))
                if (pair.Split('=')[0] == name)
                    return System.Uri.UnescapeDataString(pair.Substring(name.Length + 1));
            return null;
        }

        public override string ToString() => uri.AbsoluteUri;
    }

    public class ConnectivityManager
    {
        public NetworkInfo ActiveNetworkInfo => AndroidDevice.Current.NetworkOn ? new NetworkInfo() : null;
    }

    public class NetworkInfo
    {
        /// <summary>
        /// Always true. A lost network shows only as ActiveNetworkInfo being null.
        /// </summary>
        public bool IsConnected => true;
    }
}

namespace Java.Lang
{
    public class Object
    {
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public static readonly string Separator = "/";
        readonly string path;

        public File(string path) { this.path = path; }

        public override string ToString() => path;
    }
}
