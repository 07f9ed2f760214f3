// Stand-in for the Android host: Android.Content.Context and ContextWrapper.
using System;
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Host;
using Android.OS;
using Android.Views;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0, WorldReadable = 1, WorldWriteable = 2, Append = 32768, MultiProcess = 4 }

    /// <summary>
    /// Unlike Android, permissions always report granted, services and broadcasts are only logged,
    /// and receivers never get anything.
    /// </summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string LocationService = "location";
        public const string LayoutInflaterService = "layout_inflater";
        public const string InputMethodService = "input_method";
        public const string TelephonyService = "phone";
        public const string ConnectivityService = "connectivity";
        public const string BluetoothService = "bluetooth";
        public const string AlarmService = "alarm";
        public const string NotificationService = "notification";
        public const string WindowService = "window";
        public const string VibratorService = "vibrator";
        public const string WifiService = "wifi";
        public const string ClipboardService = "clipboard";
        public const string PowerService = "power";
        public const string ActivityService = "activity";

        public virtual Context ApplicationContext => Application.Context;
        public virtual Resources Resources => Resources.Instance(this);
        public virtual string PackageName => HostResources.PackageName;
        public virtual PackageManager PackageManager => PackageManager.Instance;
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;
        public virtual Resources.Theme Theme => new Resources.Theme();
        public virtual Java.IO.File FilesDir => Dir(Path.Combine(HostPaths.DataDir, "files"));
        public virtual Java.IO.File CacheDir => Dir(Path.Combine(HostPaths.DataDir, "cache"));
        public virtual Java.IO.File ExternalCacheDir => Dir(Path.Combine(HostPaths.ExternalDir, "cache"));
        public virtual Java.IO.File GetExternalFilesDir(string type) => Dir(type == null ? Path.Combine(HostPaths.ExternalDir, "files") : Path.Combine(HostPaths.ExternalDir, "files", type));
        public virtual Java.IO.File GetDir(string name, FileCreationMode mode) => Dir(Path.Combine(HostPaths.DataDir, "app_" + name));
        public virtual Java.IO.File GetDatabasePath(string name) { Dir(Path.Combine(HostPaths.DataDir, "databases")); return new Java.IO.File(Path.Combine(HostPaths.DataDir, "databases", name)); }
        public virtual Java.IO.File[] GetExternalFilesDirs(string type) => new[] { GetExternalFilesDir(type) };
        public virtual Stream OpenFileOutput(string name, FileCreationMode mode) { FilesDir.ToString(); return new FileStream(Path.Combine(HostPaths.DataDir, "files", name), mode == FileCreationMode.Append ? FileMode.Append : FileMode.Create); }
        public virtual Stream OpenFileInput(string name) => File.OpenRead(Path.Combine(HostPaths.DataDir, "files", name));
        public virtual bool DeleteDatabase(string name) { var p = GetDatabasePath(name).AbsolutePath; if (!File.Exists(p)) return false; File.Delete(p); return true; }
        public virtual Android.Content.Res.AssetManager Assets => new Android.Content.Res.AssetManager();
        public virtual Looper MainLooper => Looper.MainLooper;

        static Java.IO.File Dir(string path) { Directory.CreateDirectory(path); return new Java.IO.File(path); }

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);

        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
        public Java.Lang.ICharSequence GetText(int resId) => new Java.Lang.String(Resources.GetString(resId));
        public virtual Java.Lang.Object GetSystemService(string name) => SystemServices.Get(name, this);

        public virtual void StartActivity(Intent intent) => ActivityManager.Start(intent, null, -1, null);
        public virtual void StartActivity(Type type) => StartActivity(new Intent(this, type));
        /// <summary>
        /// The options bundle is ignored.
        /// </summary>
        public virtual void StartActivity(Intent intent, Bundle options) => StartActivity(intent);
        /// <summary>
        /// Only logs and returns null, where Android starts the service and returns its component
        /// name.
        /// </summary>
        public virtual ComponentName StartService(Intent service) { Android.Util.Log.Write("Host", "service " + service); return null; }
        public virtual bool StopService(Intent service) => true;
        public virtual void SendBroadcast(Intent intent) => Android.Util.Log.Write("Host", "broadcast " + intent);
        /// <summary>
        /// The receiver is dropped and never called, unlike Android.
        /// </summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => null;
        public virtual void UnregisterReceiver(BroadcastReceiver receiver) { }
        public virtual Android.Content.PM.Permission CheckSelfPermission(string permission) => Android.Content.PM.Permission.Granted;
        public Android.Content.PM.Permission CheckCallingOrSelfPermission(string permission) => Android.Content.PM.Permission.Granted;
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper() { }
        /// <summary>
        /// The base context is only stored and nothing delegates to it, where Android's
        /// ContextWrapper forwards every call to its base.
        /// </summary>
        public ContextWrapper(Context baseContext) { BaseContext = baseContext; }
        public Context BaseContext { get; private set; }
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Type cls) { PackageName = context?.PackageName; ClassName = cls.FullName; }
        public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
        public string PackageName { get; }
        public string ClassName { get; }
    }

    public interface IDialogInterface : Android.Runtime.IJavaObject
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnClickListener : Android.Runtime.IJavaObject
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public interface IDialogInterfaceOnCancelListener : Android.Runtime.IJavaObject
    {
        void OnCancel(IDialogInterface dialog);
    }

    public interface IDialogInterfaceOnDismissListener : Android.Runtime.IJavaObject
    {
        void OnDismiss(IDialogInterface dialog);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public static class DialogInterface
    {
        public const int ButtonPositive = -1;
        public const int ButtonNegative = -2;
        public const int ButtonNeutral = -3;
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class IntentFilter : Java.Lang.Object
    {
        public IntentFilter() { }
        public IntentFilter(string action) { AddAction(action); }
        /// <summary>
        /// The action is dropped, so the filter records nothing.
        /// </summary>
        public void AddAction(string action) { }
    }

    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();
        /// <summary>
        /// Opens the URI's path as a local file instead of resolving it through a content provider
        /// as Android does.
        /// </summary>
        public Stream OpenInputStream(Android.Net.Uri uri) => File.OpenRead(uri.Path);
        public Stream OpenOutputStream(Android.Net.Uri uri) => File.Create(uri.Path);
    }

    public class ClipData : Java.Lang.Object
    {
        public static ClipData NewPlainText(string label, string text) => new ClipData { Text = text };
        internal string Text;
    }

    public class ClipboardManager : Java.Lang.Object
    {
        public ClipData PrimaryClip { get; set; }
        public string Text { get => PrimaryClip?.Text; set => PrimaryClip = ClipData.NewPlainText("", value); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataMimeType { get; set; }
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }
}
