// Stand-in for the Android host: Android.App.Activity, run by the host's activity manager.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() { }
        public ContextThemeWrapper(Context baseContext, int themeResId) : base(baseContext) { }
        public virtual void SetTheme(int resid) { }
    }

    public class Activity : ContextThemeWrapper
    {
        public Activity() { HostDecor = new FrameLayout(this) { Id = Android.Resource.Id.Content }; }
        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : this() { }

        // State the host keeps for the activity.
        internal readonly FrameLayout HostDecor;
        internal Activity HostCaller;
        internal int HostRequestCode = -1;
        internal Result HostResultCode = Result.Canceled;
        internal Intent HostResultData;
        internal readonly List<Action> HostPendingResults = new List<Action>();
        internal HostMenu HostOptionsMenu;
        internal bool HostMenuStale = true;
        internal HostLifecycle HostState;
        internal Android.Host.FragmentManagerCore HostFragments;
        internal Activity HostParent;
        internal Activity HostChildActivity;
        internal HostFragment HostResultFragment;
        Window _window;
        string _title;

        public Intent Intent { get; set; }
        public override Context ApplicationContext => Application.Context;
        public Application Application => Application.Instance;
        public Activity Parent => HostParent;
        public bool IsFinishing { get; internal set; }
        public bool IsDestroyed => HostState == HostLifecycle.Destroyed;
        public bool IsChild => HostParent != null;
        public Window Window => _window ?? (_window = new Window(this));
        public virtual LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public virtual MenuInflater MenuInflater => new MenuInflater(this);
        public ComponentName ComponentName => new ComponentName(this, GetType());
        public ComponentName CallingActivity => HostCaller == null ? null : new ComponentName(this, HostCaller.GetType());
        public ScreenOrientation RequestedOrientation { get; set; }
        /// <summary>
        /// Always null in this stub; Android returns the view in the window that has focus.
        /// </summary>
        public View CurrentFocus => null;
        public IWindowManager WindowManager => new IWindowManager();
        public FragmentManager FragmentManager => new FragmentManager(FragmentCore);
        internal Android.Host.FragmentManagerCore FragmentCore => HostFragments ?? (HostFragments = new Android.Host.FragmentManagerCore(this, null));
        public virtual ActionBar ActionBar => _actionBar ?? (_actionBar = new ActionBar(this));
        ActionBar _actionBar;

        public string Title { get => _title ?? HostLabel; set => _title = value; }
        public Java.Lang.ICharSequence TitleFormatted { get => new Java.Lang.String(Title ?? ""); set => Title = value?.ToString(); }
        public void SetTitle(int titleId) => Title = GetString(titleId);
        internal string HostLabel
        {
            get
            {
                var a = (ActivityAttribute)Attribute.GetCustomAttribute(GetType(), typeof(ActivityAttribute));
                return a?.Label == null ? null : HostResources.Value(a.Label);
            }
        }

        // Lifecycle callbacks the app overrides.
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        protected virtual void OnUserLeaveHint() { }
        public virtual void OnBackPressed()
        {
            // As Android: the fragment back stack is popped first; with none left the activity finishes.
            if (HostFragments != null && HostFragments.BackStack.Count > 0) HostFragments.PopBackStack();
            else Finish();
        }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => FragmentCore.DispatchOptionsItemSelected(item);
        public virtual void OnOptionsMenuClosed(IMenu menu) { }
        public virtual bool OnContextItemSelected(IMenuItem item) => false;
        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) { }
        public virtual bool OnMenuItemSelected(int featureId, IMenuItem item) => OnOptionsItemSelected(item);
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
        public virtual bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e) { if (keyCode == Keycode.Back) { OnBackPressed(); return true; } return false; }
        public virtual bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e) => false;
        /// <summary>
        /// Returns false without passing the event on; Android's Activity hands the touch to its
        /// window's views.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent ev) => false;
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        public virtual void OnAttachedToWindow() { }
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public virtual void OnLowMemory() { }
        public virtual void OnAttachFragment(Fragment fragment) { }

        // Calls the host makes.
        internal void HostCreate(Bundle b) { HostState = HostLifecycle.Created; OnCreate(b); OnPostCreate(b); }
        internal void HostStart(bool restart)
        {
            if (restart) OnRestart();
            HostState = HostLifecycle.Started;
            HostFragments?.ExecutePending();
            OnStart();
            HostFragments?.DispatchStart();
        }
        internal void HostResume()
        {
            foreach (var r in HostPendingResults.ToArray()) r();
            HostPendingResults.Clear();
            HostState = HostLifecycle.Resumed;
            OnResume();
            HostFragments?.DispatchResume();
            OnPostResume();
            if (HostMenuStale) HostBuildMenu();
            // The embedded activity of the current tab follows its parent (LocalActivityManager).
            if (HostChildActivity != null && HostChildActivity.HostState == HostLifecycle.Paused) HostChildActivity.HostResume();
            else if (HostChildActivity != null && HostChildActivity.HostState == HostLifecycle.Stopped) { HostChildActivity.HostStart(true); HostChildActivity.HostResume(); }
        }
        internal void HostPause()
        {
            if (HostState != HostLifecycle.Resumed) return;
            if (HostChildActivity?.HostState == HostLifecycle.Resumed) HostChildActivity.HostPause();
            HostState = HostLifecycle.Paused; HostFragments?.DispatchPause(); OnPause();
        }
        internal void HostStop()
        {
            if (HostState == HostLifecycle.Stopped || HostState == HostLifecycle.Destroyed) return;
            if (HostChildActivity != null && HostChildActivity.HostState == HostLifecycle.Paused) HostChildActivity.HostStop();
            HostState = HostLifecycle.Stopped; HostFragments?.DispatchStop(); OnStop();
        }
        internal void HostDestroy()
        {
            if (HostState == HostLifecycle.Destroyed) return;
            if (this is ActivityGroup g)
                foreach (var c in g.LocalActivityManager.Children.Values) { c.HostPause(); c.HostStop(); c.HostDestroy(); }
            HostState = HostLifecycle.Destroyed; HostFragments?.DispatchDestroy(); OnDestroy();
        }
        internal void HostNewIntent(Intent i) => OnNewIntent(i);
        internal void HostActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        internal void HostBuildMenu()
        {
            HostMenuStale = false;
            var menu = HostNewOptionsMenu();
            if (OnCreateOptionsMenu(menu))
            {
                FragmentCore.DispatchCreateOptionsMenu(menu, MenuInflater);
                OnPrepareOptionsMenu(menu);
                HostOptionsMenu = menu;
            }
            else HostOptionsMenu = null;
        }

        /// <summary>The menu OnCreateOptionsMenu fills; a support action bar's toolbar gives its own menu, as on Android.</summary>
        internal virtual HostMenu HostNewOptionsMenu() => new HostMenu(this);

        public void InvalidateOptionsMenu() { HostMenuStale = true; UiThread.Post(() => { if (HostMenuStale && HostState == HostLifecycle.Resumed) HostBuildMenu(); }); }
        public virtual void SupportInvalidateOptionsMenu() => InvalidateOptionsMenu();

        // Content.
        public virtual void SetContentView(int layoutResID)
        {
            HostDecor.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, HostDecor, true);
        }
        public virtual void SetContentView(View view)
        {
            HostDecor.RemoveAllViews();
            if (view.Parent is ViewGroup p) p.RemoveView(view);
            HostDecor.AddView(view);
        }
        public virtual void SetContentView(View view, ViewGroup.LayoutParams p) { view.LayoutParameters = p; SetContentView(view); }
        public virtual void AddContentView(View view, ViewGroup.LayoutParams p) { view.LayoutParameters = p; HostDecor.AddView(view); }
        public T FindViewById<T>(int id) where T : View => Android.Host.ViewCast.To<T>(FindViewById(id), id);
        public virtual View FindViewById(int id) => HostDecor.FindViewById(id);

        public void RunOnUiThread(Action action) => UiThread.Run(action);
        public void RunOnUiThread(Java.Lang.IRunnable action) => UiThread.Run(action.Run);

        // Starting and finishing.
        public override void StartActivity(Intent intent) => ActivityManager.Start(intent, this, -1);
        public override void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public virtual void StartActivityForResult(Intent intent, int requestCode) => ActivityManager.Start(intent, HostParent ?? this, requestCode, this);
        public virtual void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);
        public void SetResult([GeneratedEnum] Result resultCode) { HostResultCode = resultCode; HostResultData = null; }
        public void SetResult([GeneratedEnum] Result resultCode, Intent data) { HostResultCode = resultCode; HostResultData = data; }
        public virtual void Finish() => ActivityManager.Finish(this);
        public void FinishAffinity() => ActivityManager.FinishAll();
        public void FinishAndRemoveTask() => ActivityManager.FinishAll();
        /// <summary>
        /// Does nothing in this stub; Android finishes the activity this one started with that
        /// request code.
        /// </summary>
        public void FinishActivity(int requestCode) { }
        public bool MoveTaskToBack(bool nonRoot) => true;
        public void Recreate() => ActivityManager.Recreate(this);
        public void OverridePendingTransition(int enterAnim, int exitAnim) { }
        /// <summary>
        /// No prompt is shown: the callback is posted with every result left at the enum's default
        /// value, whereas Android asks the user and reports each grant or denial.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var results = new Permission[permissions.Length];
            UiThread.Post(() => OnRequestPermissionsResult(requestCode, permissions, results));
        }
        /// <summary>
        /// Always false here; Android answers per permission from the user's earlier choices.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => false;
        /// <summary>
        /// RegisterForContextMenu, OpenOptionsMenu and CloseOptionsMenu do nothing in this stub; on
        /// Android they hook the view's long press and open or close the options menu.
        /// </summary>
        public void RegisterForContextMenu(View view) { }
        public void OpenOptionsMenu() { }
        public void CloseOptionsMenu() { }
        public void SetFinishOnTouchOutside(bool finish) { }
        public void SetRequestedOrientation(ScreenOrientation o) => RequestedOrientation = o;
        public bool RequestWindowFeature(WindowFeatures featureId) => true;
        public void SetProgressBarIndeterminateVisibility(bool visible) { }
        public ISharedPreferences GetPreferences(FileCreationMode mode) => GetSharedPreferences(GetType().Name, mode);
        /// <summary>
        /// Both are empty here; Android's ShowDialog builds the dialog through OnCreateDialog and
        /// shows it, and DismissDialog hides it.
        /// </summary>
        public void ShowDialog(int id) { }
        public void DismissDialog(int id) { }

        public override string ToString() => GetType().FullName;
    }

    internal enum HostLifecycle { None, Created, Started, Resumed, Paused, Stopped, Destroyed }

    public class IWindowManager : Java.Lang.Object
    {
        public Display DefaultDisplay => new Display();
    }

    public class Display : Java.Lang.Object
    {
        /// <summary>
        /// The screen is a fixed 720 by 1280 portrait in this stub, whatever the device; Android
        /// reports the real display size.
        /// </summary>
        public void GetMetrics(Android.Util.DisplayMetrics outMetrics) { outMetrics.WidthPixels = 720; outMetrics.HeightPixels = 1280; }
        public void GetSize(Android.Graphics.Point outSize) { outSize.X = 720; outSize.Y = 1280; }
        public int Width => 720;
        public int Height => 1280;
        /// <summary>
        /// Always Rotation0 here; Android gives the display's current rotation.
        /// </summary>
        public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;
    }

    public enum SurfaceOrientation { Rotation0 = 0, Rotation90 = 1, Rotation180 = 2, Rotation270 = 3 }

    /// <summary>The activity's window: its title and flags are recorded; its decor view is the content root.</summary>
    public class Window : Java.Lang.Object
    {
        readonly Activity _activity;
        readonly Dialog _dialog;
        internal Window(Activity a) { _activity = a; }
        internal Window(Dialog d) { _dialog = d; }
        public View DecorView => _activity != null ? (View)_activity.HostDecor : _dialog?.HostContent;
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
        public void SetTitle(string title) { if (_activity != null) _activity.Title = title; else _dialog?.SetTitle(title); }
        public void SetTitle(Java.Lang.ICharSequence title) => SetTitle(title?.ToString());
        public bool RequestFeature(WindowFeatures featureId) => true;
        /// <summary>
        /// The soft input, flag, layout, gravity, background, color, animation and dim setters are
        /// empty in this stub; Android applies each to the window.
        /// </summary>
        public void SetSoftInputMode(SoftInput mode) { }
        public void AddFlags(WindowManagerFlags flags) { }
        public void ClearFlags(WindowManagerFlags flags) { }
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) { }
        public void SetLayout(int width, int height) { }
        public void SetGravity(GravityFlags gravity) { }
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable d) { }
        public void SetBackgroundDrawableResource(int resId) { }
        public void SetStatusBarColor(Android.Graphics.Color color) { }
        public void SetNavigationBarColor(Android.Graphics.Color color) { }
        public void SetWindowAnimations(int resId) { }
        public void SetDimAmount(float amount) { }
        public void RequestWindowFeature(WindowFeatures f) { }
        /// <summary>
        /// Always null here; Android returns the focused view in the window.
        /// </summary>
        public View CurrentFocus => null;
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }
        public GravityFlags Gravity { get; set; }
        public float DimAmount { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int WindowAnimations { get; set; }
        public SoftInput SoftInputMode { get; set; }
        public WindowManagerFlags Flags { get; set; }
    }

    public class ListActivity : Activity
    {
        /// <summary>
        /// Null until the adapter is set or a list view with that id is in the content, unlike
        /// Android, whose ListActivity makes a default list view on first access.
        /// </summary>
        public ListView ListView => FindViewById<ListView>(Android.Resource.Id.List);
        public IListAdapter ListAdapter { get => ListView?.Adapter; set { EnsureList(); ListView.Adapter = value; } }
        void EnsureList() { if (ListView == null) SetContentView(new ListView(this) { Id = Android.Resource.Id.List }); }
        protected virtual void OnListItemClick(ListView l, View v, int position, long id) { }
    }

    /// <summary>A tab activity: each tab's activity runs embedded in the tab content, as Android's LocalActivityManager does.</summary>
    public class TabActivity : ActivityGroup
    {
        public TabHost TabHost
        {
            get
            {
                var t = FindViewById<TabHost>(Android.Resource.Id.TabHost);
                if (t == null)
                {
                    t = new TabHost(this) { Id = Android.Resource.Id.TabHost };
                    SetContentView(t);
                }
                t.HostOwner = this;
                return t;
            }
        }
        public TabWidget TabWidget => TabHost.TabWidget;
        public void SetDefaultTab(string tag) => TabHost.SetCurrentTabByTag(tag);
        public void SetDefaultTab(int index) => TabHost.CurrentTab = index;
    }

    public class ActivityGroup : Activity
    {
        public LocalActivityManager LocalActivityManager { get; } = new LocalActivityManager();
        public Activity CurrentActivity => LocalActivityManager.Current;
    }

    public class LocalActivityManager : Java.Lang.Object
    {
        internal readonly Dictionary<string, Activity> Children = new Dictionary<string, Activity>();
        internal Activity Current;
        public Activity GetActivity(string id) => Children.TryGetValue(id, out var a) ? a : null;
        public Activity CurrentActivity => Current;
    }

    public class Application : ContextWrapper
    {
        internal static Application Instance = new Application();
        public Application() { }
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) { }
        public static new Context Context => Instance;
        public override Context ApplicationContext => Instance;
        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }
    }

    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public string Name { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public string ParentActivity { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) { Name = name; }
        public string Name { get; }
        public string Value { get; set; }
        public string Resource { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool Debuggable { get; set; }
        public bool AllowBackup { get; set; }
    }

    public abstract class Service : ContextWrapper
    {
        public abstract Android.OS.IBinder OnBind(Intent intent);
        public virtual void OnCreate() { }
        public virtual void OnDestroy() { }
        /// <summary>
        /// Empty in this stub; Android stops the service.
        /// </summary>
        public void StopSelf() { }
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 1073741824, NoCreate = 536870912, CancelCurrent = 268435456, UpdateCurrent = 134217728, Immutable = 67108864 }

    public sealed class PendingIntent : Java.Lang.Object
    {
        internal Intent Intent;
        /// <summary>
        /// Context, request code and flags are ignored and a new object is made each time; Android
        /// uses the request code and flags to reuse, update or cancel a matching pending intent.
        /// </summary>
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent { Intent = intent };
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent { Intent = intent };
        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent { Intent = intent };
        /// <summary>
        /// Empty here; Android cancels the pending intent.
        /// </summary>
        public void Cancel() { }
    }

    public enum AlarmType { RtcWakeup = 0, Rtc = 1, ElapsedRealtimeWakeup = 2, ElapsedRealtime = 3 }

    public class AlarmManager : Java.Lang.Object
    {
        public const long IntervalFifteenMinutes = 900000;
        public const long IntervalHour = 3600000;
        public const long IntervalDay = 86400000;
        /// <summary>
        /// The alarm methods only write a log line and the intent is never sent; Android delivers
        /// it at the trigger time.
        /// </summary>
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation) => Android.Util.Log.Write("AlarmManager", "set " + operation?.Intent);
        public void SetRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation) => Android.Util.Log.Write("AlarmManager", "setRepeating " + operation?.Intent);
        public void SetInexactRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation) => Android.Util.Log.Write("AlarmManager", "setInexactRepeating " + operation?.Intent);
        /// <summary>
        /// Empty here; Android removes the matching alarms.
        /// </summary>
        public void Cancel(PendingIntent operation) { }
    }
}

namespace Android.OS
{
    public interface IBinder : Android.Runtime.IJavaObject { }
}
