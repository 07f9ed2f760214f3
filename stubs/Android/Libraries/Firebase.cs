// Stand-in for the Android host's Firebase binding: crash reports, logs and analytics events go to the host's log.
using System;
using Android.Content;
using Android.OS;

namespace Firebase.Crash
{
    public static class FirebaseCrash
    {
        public static void Report(Exception ex) => Android.Util.Log.Write("FirebaseCrash", "report: " + ex);
        public static void Report(Java.Lang.Throwable ex) => Android.Util.Log.Write("FirebaseCrash", "report: " + ex);
        public static void Log(string message) => Android.Util.Log.Write("FirebaseCrash", message);
        public static void Logcat(int level, string tag, string message) => Android.Util.Log.Write("FirebaseCrash", tag + ": " + message);
        /// <summary>
        /// This stub always reports true and ignores SetCrashCollectionEnabled, whereas in Firebase
        /// that call turns collection off and this flag follows it.
        /// </summary>
        public static bool IsCrashCollectionEnabled => true;
        public static void SetCrashCollectionEnabled(bool enabled) { }
    }
}

namespace Firebase
{
    public class FirebaseApp : Java.Lang.Object
    {
        static FirebaseApp _instance;
        public static FirebaseApp InitializeApp(Context context) => _instance ?? (_instance = new FirebaseApp());
        public static FirebaseApp Instance => _instance ?? (_instance = new FirebaseApp());
    }
}

namespace Firebase.Analytics
{
    public sealed class FirebaseAnalytics : Java.Lang.Object
    {
        static readonly FirebaseAnalytics Shared = new FirebaseAnalytics();
        FirebaseAnalytics() { }
        public static FirebaseAnalytics GetInstance(Context context) => Shared;
        public void LogEvent(string name, Bundle parameters) => Android.Util.Log.Write("FirebaseAnalytics", "event " + name + " " + parameters);
        public void SetUserId(string id) => Android.Util.Log.Write("FirebaseAnalytics", "user " + id);
        public void SetUserProperty(string name, string value) => Android.Util.Log.Write("FirebaseAnalytics", "property " + name + "=" + value);
        /// <summary>
        /// The flag is ignored here, so events are still written to the log; in Firebase, passing
        /// false stops analytics collection.
        /// </summary>
        public void SetAnalyticsCollectionEnabled(bool enabled) { }
        public void SetCurrentScreen(Android.App.Activity activity, string screenName, string screenClassOverride) => Android.Util.Log.Write("FirebaseAnalytics", "screen " + screenName);

        public static class Event
        {
            public const string Login = "login";
            public const string SelectContent = "select_content";
            public const string AppOpen = "app_open";
        }

        public static class Param
        {
            public const string ItemId = "item_id";
            public const string ItemName = "item_name";
            public const string ContentType = "content_type";
            public const string Value = "value";
        }
    }
}
