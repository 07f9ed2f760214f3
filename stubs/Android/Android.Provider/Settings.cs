// Stand-in for the Android host: Android.Provider (fixed stand-in device values) and MediaStore.
namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
        public const string ActionWirelessSettings = "android.settings.WIRELESS_SETTINGS";
        public const string ActionSettings = "android.settings.SETTINGS";
        public const string ActionDateSettings = "android.settings.DATE_SETTINGS";

        public static class Secure
        {
            public const string AndroidId = "android_id";
            /// <summary>
            /// Ignores the resolver and answers only AndroidId, with a fixed value; other names
            /// give null, while Android reads each name from the device settings.
            /// </summary>
            public static string GetString(Android.Content.ContentResolver resolver, string name) => name == AndroidId ? "0123456789abcdef" : null;
        }

        public static class System
        {
            public const string AutoTime = "auto_time";
            public static string GetString(Android.Content.ContentResolver resolver, string name) => null;
            public static int GetInt(Android.Content.ContentResolver resolver, string name, int def) => def;
        }

        public static class Global
        {
            public const string AutoTime = "auto_time";
            public static int GetInt(Android.Content.ContentResolver resolver, string name, int def) => name == AutoTime ? 1 : def;
            /// <summary>
            /// Android throws SettingNotFoundException here when the setting is missing; this stub
            /// gives 0 for any name but AutoTime.
            /// </summary>
            public static int GetInt(Android.Content.ContentResolver resolver, string name) => name == AutoTime ? 1 : 0;
        }
    }

    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        public static class Images
        {
            public static class Media
            {
                public static readonly Android.Net.Uri ExternalContentUri = Android.Net.Uri.Parse("content://media/external/images/media");
            }
        }
    }
}

namespace Android.Telephony
{
    /// <summary>Fixed stand-in values for the phone.</summary>
    public class TelephonyManager : Java.Lang.Object
    {
        public string DeviceId => "000000000000000";
        public string Imei => "000000000000000";
        public string GetImei(int slot) => Imei;
        public string Line1Number => "";
        public string SimSerialNumber => "00000000000000000000";
        public string SubscriberId => "000000000000000";
        public string NetworkOperatorName => "Host";
        public string SimOperatorName => "Host";
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7 }

    [System.Flags]
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    [System.Flags]
    public enum ShowFlags { Implicit = 1, Forced = 2 }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Android.Views.View.IBinder windowToken, HideSoftInputFlags flags) => true;
        public bool ShowSoftInput(Android.Views.View view, ShowFlags flags) => true;
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) { }
        public bool IsActive => false;
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
        public bool FillAfter { get; set; }
        public int RepeatCount { get; set; }
        public event System.EventHandler<AnimationEndEventArgs> AnimationEnd;
        public class AnimationEndEventArgs : System.EventArgs { }
        public void SetAnimationListener(Java.Lang.Object l) { }
        public void Cancel() { }
        /// <summary>
        /// Start and Cancel do nothing and AnimationEnd is never raised, unlike Android, where a
        /// started animation runs and then signals its end.
        /// </summary>
        public void Start() { }
    }

    public class AlphaAnimation : Animation { public AlphaAnimation(float from, float to) { } }
    public class TranslateAnimation : Animation { public TranslateAnimation(float fx, float tx, float fy, float ty) { } }
    public class ScaleAnimation : Animation { public ScaleAnimation(float fx, float tx, float fy, float ty) { } }
    public class RotateAnimation : Animation { public RotateAnimation(float from, float to) { } }

    public static class AnimationUtils
    {
        public static Animation LoadAnimation(Android.Content.Context context, int id) => new Animation();
    }
}
