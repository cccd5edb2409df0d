// Stand-in for the Android and AndroidX members the app calls (Mono.Android is not available
// without the Android workload). AndroidDevice is the TV itself: its id, data folder, install
// permission and the screens it is asked to start.
using Android.Content;
using Android.Content.PM;

namespace Android
{
    public static class AndroidDevice
    {
        public static string Id = "a1b2c3d4e5f60718";
        public static string DataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AwesomeTVFree2");
        public static bool InstallsAllowed;
        public static bool UserAllowsInstalls = true;
        public static readonly List<Intent> Started = new();

        internal static void Start(Intent intent)
        {
            Started.Add(intent);
            Util.Log.Info("ActivityManager", $"START {intent.Action} {intent.Data}");
            if (intent.Action == Provider.Settings.ActionManageUnknownAppSources)
                InstallsAllowed = UserAllowsInstalls; // the user's answer on the settings screen
            else if (intent.Type == "application/vnd.android.package-archive")
                Util.Log.Info("PackageInstaller", $"installing {intent.Data.LocalPath} ({new FileInfo(intent.Data.LocalPath).Length} bytes)");
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        /// <summary>
        /// Writes to standard output as I/tag: message; Android's Log.Info sends the line to the
        /// system log instead.
        /// </summary>
        public static void Info(string tag, string message) => Console.WriteLine($"I/{tag}: {message}");
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer }
}

namespace Android.Views
{
    public enum Keycode { Home = 3, Back = 4, DpadUp = 19, DpadDown = 20, DpadLeft = 21, DpadRight = 22, DpadCenter = 23 }
    public enum KeyEventActions { Down }

    public class KeyEvent(KeyEventActions action, Keycode keyCode)
    {
        public KeyEventActions Action => action;
        public Keycode KeyCode => keyCode;
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes { }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Always reports API level 34, whatever device runs the app; Android reports the
            /// device's own level.
            /// </summary>
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)34;
        }
    }

    public class Bundle { }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;
        internal Uri(string text) => this.text = text;
        public string LocalPath { get; init; }
        public static Uri Parse(string uriString) => new(uriString);
        public override string ToString() => text;
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { GrantReadUriPermission = 1, NewTask = 0x10000000 }

    public class ContentResolver { }

    public class Context
    {
        public ContentResolver ContentResolver { get; } = new();
        public PackageManager PackageManager { get; } = new();
        public string PackageName => "com.evronia.awesometvfree2";
        public void StartActivity(Intent intent) => AndroidDevice.Start(intent);
    }

    public class Intent(string action)
    {
        public const string ActionView = "android.intent.action.VIEW";
        public string Action => action;
        public Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public Intent SetData(Net.Uri data) { Data = data; return this; }
        public Intent SetDataAndType(Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
    }
}

namespace Android.Content.PM
{
    public class PackageManager
    {
        public bool CanRequestPackageInstalls() => AndroidDevice.InstallsAllowed;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionManageUnknownAppSources = "android.settings.MANAGE_UNKNOWN_APP_SOURCES";

        public static class Secure
        {
            public const string AndroidId = "android_id";
            /// <summary>
            /// Answers only android_id, with the fixed AndroidDevice.Id, and null for any other
            /// name, where Android reads the actual setting.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? AndroidDevice.Id : null;
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
    }

    public enum Result { Ok = -1, Canceled = 0 }

    public class Application : Context
    {
        public virtual void OnCreate() { }
    }

    public class Activity : Context
    {
        internal static Activity Current;
        public bool IsFinishing { get; private set; }

        // What the system calls to launch the activity.
        public void PerformCreate(OS.Bundle savedInstanceState)
        {
            Current = this;
            OnCreate(savedInstanceState);
        }

        protected virtual void OnCreate(OS.Bundle savedInstanceState) { }
        public virtual bool OnKeyDown(Views.Keycode keyCode, Views.KeyEvent e) => false;
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        // The user comes back from the started screen, which gives no result.
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            StartActivity(intent);
            // Always reports Canceled with no data, posted right after the start; Android delivers
            // the started screen's real result when it finishes.
            OS.Looper.MainLooper.Post(_ => OnActivityResult(requestCode, Result.Canceled, null), null);
        }
        protected virtual void OnDestroy() { }

        public void Finish()
        {
            // Marks the activity finishing and calls OnDestroy at once; Android runs the pause and
            // stop steps first and destroys later.
            IsFinishing = true;
            OnDestroy();
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class FileProvider
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) =>
            new($"content://{authority}/{file.Name}") { LocalPath = file.AbsolutePath };
    }
}

namespace Java.IO
{
    public class File(string pathname)
    {
        public string AbsolutePath => Path.GetFullPath(pathname);
        public string Name => Path.GetFileName(pathname);
    }
}
