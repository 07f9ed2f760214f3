// Stand-in for the Android host: Android.Content.Intent, with extras kept in a Bundle.
using System;
using System.Collections.Generic;
using Android.OS;

namespace Android.Content
{
    /// <summary>
    /// Choosers and package names are passed over, and categories form a list rather than Android's
    /// set.
    /// </summary>
    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000, ClearTop = 0x4000000, ClearTask = 0x8000, SingleTop = 0x20000000,
        NoHistory = 0x40000000, ReorderToFront = 0x20000, NoAnimation = 0x10000, ExcludeFromRecents = 0x800000,
        GrantReadUriPermission = 1, GrantWriteUriPermission = 2,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionCall = "android.intent.action.CALL";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionEdit = "android.intent.action.EDIT";
        public const string ActionInstallPackage = "android.intent.action.INSTALL_PACKAGE";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string CategoryHome = "android.intent.category.HOME";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraStream = "android.intent.extra.STREAM";

        Bundle _extras;

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { Component = type; }
        public Intent(Intent o)
        {
            // Categories are not copied, unlike Android's copy constructor.
            Action = o.Action; Data = o.Data; Component = o.Component; Flags = o.Flags; Type = o.Type;
            if (o._extras != null) _extras = new Bundle(o._extras);
        }

        internal Type Component { get; set; }
        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        /// <summary>
        /// A list, so adding a category twice keeps both, where Android keeps a set.
        /// </summary>
        internal readonly List<string> CategoryList = new List<string>();
        public ICollection<string> Categories => CategoryList;

        public Bundle Extras => _extras == null ? null : new Bundle(_extras);
        Bundle E => _extras ?? (_extras = new Bundle());

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent AddCategory(string category) { CategoryList.Add(category); return this; }
        public Intent SetClass(Context packageContext, Type cls) { Component = cls; return this; }
        /// <summary>
        /// The package name is dropped and not stored, unlike Android.
        /// </summary>
        public Intent SetPackage(string packageName) => this;
        /// <summary>
        /// Returns the target itself, without Android's chooser intent wrapping it, and drops the
        /// title.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title) => target;
        public static Intent CreateChooser(Intent target, Java.Lang.ICharSequence title) => target;

        public Intent PutExtra(string name, string value) { E.PutString(name, value); return this; }
        public Intent PutExtra(string name, int value) { E.PutInt(name, value); return this; }
        public Intent PutExtra(string name, long value) { E.PutLong(name, value); return this; }
        public Intent PutExtra(string name, short value) { E.PutShort(name, value); return this; }
        public Intent PutExtra(string name, bool value) { E.PutBoolean(name, value); return this; }
        public Intent PutExtra(string name, double value) { E.PutDouble(name, value); return this; }
        public Intent PutExtra(string name, float value) { E.PutFloat(name, value); return this; }
        public Intent PutExtra(string name, string[] value) { E.PutStringArray(name, value); return this; }
        public Intent PutExtra(string name, int[] value) { E.PutIntArray(name, value); return this; }
        public Intent PutExtra(string name, long[] value) { E.PutLongArray(name, value); return this; }
        public Intent PutExtra(string name, Bundle value) { E.PutBundle(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { E.PutParcelable(name, value); return this; }
        public Intent PutExtras(Bundle extras) { E.PutAll(extras); return this; }
        public Intent PutStringArrayListExtra(string name, IList<string> value) { E.PutStringArrayList(name, value); return this; }
        public Intent PutIntegerArrayListExtra(string name, IList<Java.Lang.Integer> value) { E.PutObject(name, value); return this; }
        /// <summary>An extra the driver gives as text (`start CLASS key=value`); the typed getters read it as their type.</summary>
        internal void HostPutText(string name, string value) => E.PutObject(name, new Bundle.Text { Value = value });
        public Intent RemoveExtra(string name) { _extras?.Remove(name); return this; }

        /// <summary>The activity that would handle the intent: the app's own for an explicit one, the camera stand-in
        /// for an image capture; null for anything else (no other app is installed).</summary>
        public ComponentName ResolveActivity(Android.Content.PM.PackageManager pm) =>
            Component != null ? new ComponentName(Android.Host.HostResources.PackageName, Component.FullName)
            : Action == Android.Provider.MediaStore.ActionImageCapture ? new ComponentName("host.camera", "host.camera.Capture") : null;

        public bool HasExtra(string name) => _extras != null && _extras.ContainsKey(name);
        public string GetStringExtra(string name) => _extras?.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => _extras == null ? defaultValue : _extras.GetInt(name, defaultValue);
        public long GetLongExtra(string name, long defaultValue) => _extras == null ? defaultValue : _extras.GetLong(name, defaultValue);
        public short GetShortExtra(string name, short defaultValue) => _extras == null ? defaultValue : _extras.GetShort(name, defaultValue);
        public bool GetBooleanExtra(string name, bool defaultValue) => _extras == null ? defaultValue : _extras.GetBoolean(name, defaultValue);
        public double GetDoubleExtra(string name, double defaultValue) => _extras == null ? defaultValue : _extras.GetDouble(name, defaultValue);
        public float GetFloatExtra(string name, float defaultValue) => _extras == null ? defaultValue : _extras.GetFloat(name, defaultValue);
        public string[] GetStringArrayExtra(string name) => _extras?.GetStringArray(name);
        public int[] GetIntArrayExtra(string name) => _extras?.GetIntArray(name);
        public long[] GetLongArrayExtra(string name) => _extras?.GetLongArray(name);
        public IList<string> GetStringArrayListExtra(string name) => _extras?.GetStringArrayList(name);
        public Bundle GetBundleExtra(string name) => _extras?.GetBundle(name);
        public IParcelable GetParcelableExtra(string name) => _extras?.GetParcelable(name);

        public override string ToString() => "Intent { " + (Action != null ? "act=" + Action + " " : "") + (Data != null ? "dat=" + Data + " " : "") + (Component != null ? "cmp=" + Component.FullName + " " : "") + "}";
    }
}
