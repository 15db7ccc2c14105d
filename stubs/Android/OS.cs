// Stand-in for Mono.Android's Android.OS and Android.Runtime members the head calls, and the
// namespaces its files import without using (Android.Media, Java.Security, Java.Util.Logging, ...).
using Android.Emulator;

namespace Android.OS
{
    public class Bundle
    {
    }

    public enum BuildVersionCodes { O = 26, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at API 28 in this stub; Android reports the running device's level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public static class Environment
    {
        public static readonly string DirectoryDownloads = "Download";

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            string path = System.IO.Path.Combine(AndroidDevice.Current.Storage, "sdcard", type);
            // Made here; on Android this folder may not exist yet.
            System.IO.Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Android.Media
{
    public class RingtoneManager { }
}

namespace Android.Renderscripts
{
    public class ScriptGroup { }
}

namespace Java.Security
{
    public class MessageDigest { }
}

namespace Java.Util.Logging
{
    public class Logger { }
}
