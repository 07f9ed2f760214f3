// Stand-in for the Android host: the support library v4 (FragmentActivity, ContextCompat, ActivityCompat,
// FileProvider, ViewPager and its fragment adapters, DrawerLayout, GravityCompat, MenuItemCompat).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.App
{
    public class FragmentActivity : Android.App.Activity
    {
        public FragmentActivity() { }
        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public FragmentManager SupportFragmentManager => new FragmentManager(FragmentCore);
        public virtual void OnAttachFragment(Fragment fragment) { }
        public void SupportFinishAfterTransition() => Finish();
    }

    public static class ActivityCompat
    {
        public interface IOnRequestPermissionsResultCallback : IJavaObject
        {
            void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults);
        }

        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
        /// <summary>
        /// Fixed answers in this stub: no rationale is ever asked for and every permission counts
        /// as granted, whereas Android reports the real permission state.
        /// </summary>
        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) => false;
        public static Permission CheckSelfPermission(Context context, string permission) => Permission.Granted;
        public static void FinishAffinity(Android.App.Activity activity) => activity.FinishAffinity();
        public static void StartActivityForResult(Android.App.Activity activity, Intent intent, int requestCode, Bundle options) => activity.StartActivityForResult(intent, requestCode);
    }

    public abstract class FragmentPagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        readonly FragmentManager _fm;
        protected FragmentPagerAdapter(FragmentManager fm) { _fm = fm; }
        protected FragmentPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) { }
        public abstract Fragment GetItem(int position);
        public virtual long GetItemId(int position) => position;

        /// <summary>Adds the page's fragment into the pager with Android's "android:switcher:ID:N" tag.</summary>
        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var tag = "android:switcher:" + container.Id + ":" + GetItemId(position);
            var f = _fm.FindFragmentByTag(tag);
            if (f == null)
            {
                f = GetItem(position);
                var core = _fm.Core;
                // Unlike Android, which adds the page fragment straight into the pager's own id,
                // this stub wraps each page in a new FrameLayout child with a generated id.
                var page = new Android.Widget.FrameLayout(container.Context) { Id = HostResources.IdFor("host_page_" + container.Id + "_" + position) };
                container.AddView(page);
                core.AddFragment(f, page.Id, tag);
            }
            if (f != _primary) f.SetUserVisibleHint(false);
            return f;
        }
        Fragment _primary;
        /// <summary>As Android: the page made current gets the user-visible hint, the one left loses it.</summary>
        public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var f = (Fragment)@object;
            if (f == _primary) return;
            _primary?.SetUserVisibleHint(false);
            f?.SetUserVisibleHint(true);
            _primary = f;
        }
        /// <summary>
        /// Empty in this stub, so pages stay attached; Android's FragmentPagerAdapter detaches the
        /// fragment here.
        /// </summary>
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public override bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;
    }

    /// <summary>
    /// Behaves exactly as FragmentPagerAdapter in this stub, whereas Android's state adapter
    /// removes far pages and saves their state instead of keeping tagged fragments.
    /// </summary>
    public abstract class FragmentStatePagerAdapter : FragmentPagerAdapter
    {
        protected FragmentStatePagerAdapter(FragmentManager fm) : base(fm) { }
        protected FragmentStatePagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public static class NavUtils
    {
        public static void NavigateUpFromSameTask(Android.App.Activity activity) => activity.Finish();
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Color GetColor(Context context, int id) => context.Resources.GetColor(id);
        public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
        public static Android.Content.Res.ColorStateList GetColorStateList(Context context, int id) => context.Resources.GetColorStateList(id);
        public static Permission CheckSelfPermission(Context context, string permission) => Permission.Granted;
        public static Java.IO.File[] GetExternalFilesDirs(Context context, string type) => context.GetExternalFilesDirs(type);
        public static void StartActivity(Context context, Intent intent, Bundle options) => context.StartActivity(intent);
    }

    public class FileProvider : ContentProvider
    {
        /// <summary>
        /// Ignores the authority and gives a file URI, unlike Android's FileProvider, which returns
        /// a content URI under that authority.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) => Android.Net.Uri.FromFile(file);
    }

    public class ContentProvider : Java.Lang.Object { }

    public class LocalBroadcastManager : Java.Lang.Object
    {
        /// <summary>
        /// Every call makes a new instance, broadcasts reach no receiver and registrations are
        /// dropped; Android keeps one instance and delivers to matching registered receivers.
        /// </summary>
        public static LocalBroadcastManager GetInstance(Context context) => new LocalBroadcastManager();
        public bool SendBroadcast(Intent intent) => true;
        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { }
        public void UnregisterReceiver(BroadcastReceiver receiver) { }
    }
}

namespace Android.Support.V4.Graphics.Drawable
{
    public static class DrawableCompat
    {
        /// <summary>
        /// Returns the drawable unchanged and the tint methods below do nothing, while Android
        /// applies the tint.
        /// </summary>
        public static Android.Graphics.Drawables.Drawable Wrap(Android.Graphics.Drawables.Drawable d) => d;
        public static void SetTint(Android.Graphics.Drawables.Drawable d, int tint) { }
        public static void SetTintList(Android.Graphics.Drawables.Drawable d, Android.Content.Res.ColorStateList tint) { }
    }
}

namespace Android.Support.V4.View
{
    public static class GravityCompat
    {
        public const int Start = 8388611;
        public const int End = 8388613;
    }

    public static class MenuItemCompat
    {
        public static Android.Views.View GetActionView(IMenuItem item) => item.ActionView;
        public static IMenuItem SetActionView(IMenuItem item, Android.Views.View view) => item.SetActionView(view);
        public static void SetShowAsAction(IMenuItem item, int actionEnum) { }
    }

    public static class ViewCompat
    {
        public static void SetElevation(Android.Views.View view, float elevation) => view.Elevation = elevation;
        public static void SetLayoutDirection(Android.Views.View view, int dir) { }
        public static int LayoutDirectionRtl => 1;
        public static int LayoutDirectionLtr => 0;
        public static void SetNestedScrollingEnabled(Android.Views.View view, bool enabled) { }
    }

    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;
        internal Action HostChanged;
        protected PagerAdapter() { }
        protected PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) { }
        public abstract int Count { get; }
        public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object);
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new NotSupportedException("Required method instantiateItem was not overridden");
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public virtual float GetPageWidth(int position) => 1f;
        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual void StartUpdate(ViewGroup container) { }
        public virtual void FinishUpdate(ViewGroup container) { }
        public void NotifyDataSetChanged() => HostChanged?.Invoke();
    }

    /// <summary>A pager: as Android, the host instantiates the current page and its neighbours up to OffscreenPageLimit, the others as
    /// they come near (each page's fragment view is then in the tree); `select ID N` sets the current page.</summary>
    public class ViewPager : ViewGroup
    {
        public interface IOnPageChangeListener : IJavaObject
        {
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
            void OnPageScrollStateChanged(int state);
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }
        public class PageScrolledEventArgs : EventArgs
        {
            public PageScrolledEventArgs(int position, float offset, int pixels) { Position = position; PositionOffset = offset; PositionOffsetPixels = pixels; }
            public int Position { get; }
            public float PositionOffset { get; }
            public int PositionOffsetPixels { get; }
        }
        public class PageScrollStateChangedEventArgs : EventArgs
        {
            public PageScrollStateChangedEventArgs(int state) { State = state; }
            public int State { get; }
        }

        PagerAdapter _adapter;
        int _current;
        readonly List<IOnPageChangeListener> _listeners = new List<IOnPageChangeListener>();
        readonly List<Java.Lang.Object> _pages = new List<Java.Lang.Object>();
        readonly Dictionary<Android.Views.View, int> _positions = new Dictionary<Android.Views.View, int>();
        bool _posted;

        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<PageSelectedEventArgs> PageSelected;
        public event EventHandler<PageScrolledEventArgs> PageScrolled;
        public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;
        internal event Action<int> HostPageChanged;
        internal event Action HostAdapterChanged;
        /// <summary>
        /// A plain property here: setting it neither repopulates pages nor clamps values below 1,
        /// which Android raises to 1.
        /// </summary>
        public int OffscreenPageLimit { get; set; } = 1;
        public int PageMargin { get; set; }

        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter = value;
                _current = 0;
                if (value != null) value.HostChanged = RequestPages;
                RequestPages();
                HostAdapterChanged?.Invoke();
            }
        }

        void RequestPages()
        {
            if (_posted) return;
            _posted = true;
            UiThread.Post(() => { _posted = false; HostPages(); });
        }

        /// <summary>Instantiates the pages near the current one, as the pager does in its layout pass.</summary>
        internal void HostPages()
        {
            if (_adapter == null) return;
            var n = _adapter.Count;
            _adapter.StartUpdate(this);
            while (_pages.Count < n) _pages.Add(null);
            while (_pages.Count > n) { var i = _pages.Count - 1; if (_pages[i] != null) _adapter.DestroyItem(this, i, _pages[i]); _pages.RemoveAt(i); }
            if (_current >= n) _current = Math.Max(0, n - 1);
            Populate();
            if (n > 0) _adapter.SetPrimaryItem(this, _current, _pages[_current]);
            _adapter.FinishUpdate(this);
            HostAdapterChanged?.Invoke();
        }

        /// <summary>Instantiates the pages within OffscreenPageLimit of the current one that are not yet; their views keep their position.</summary>
        void Populate()
        {
            for (int i = Math.Max(0, _current - OffscreenPageLimit); i <= Math.Min(_pages.Count - 1, _current + OffscreenPageLimit); i++)
            {
                if (_pages[i] != null) continue;
                var before = ChildCount;
                _pages[i] = _adapter.InstantiateItem(this, i);
                for (int c = before; c < ChildCount; c++) _positions[GetChildAt(c)] = i;
            }
        }

        /// <summary>The page position of a child view, or -1.</summary>
        internal int HostPosition(Android.Views.View child) => _positions.TryGetValue(child, out var i) ? i : -1;

        public int CurrentItem { get => _current; set => SetCurrentItem(value, true); }

        /// <summary>
        /// The smoothScroll flag is ignored and the page changes at once; PageScrolled and
        /// PageScrollStateChanged are never raised here, unlike Android's scroll callbacks.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (_adapter == null || item < 0) return;
            if (item >= _adapter.Count) item = _adapter.Count - 1;
            if (item == _current) return;
            _current = item;
            Populate();
            if (item < _pages.Count) _adapter.SetPrimaryItem(this, item, _pages[item]);
            foreach (var l in _listeners.ToArray()) l.OnPageSelected(item);
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            HostPageChanged?.Invoke(item);
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Add(listener);
        public void RemoveOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Remove(listener);
        public void SetOnPageChangeListener(IOnPageChangeListener listener) { _listeners.Clear(); _listeners.Add(listener); }
        public void ClearOnPageChangeListeners() => _listeners.Clear();
        public void SetPageTransformer(bool reverseDrawingOrder, Java.Lang.Object transformer) { }
    }
}

namespace Android.Support.V4.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public const int LockModeUnlocked = 0;
        public const int LockModeLockedClosed = 1;
        public const int LockModeLockedOpen = 2;

        public interface IDrawerListener : IJavaObject
        {
            void OnDrawerClosed(Android.Views.View drawerView);
            void OnDrawerOpened(Android.Views.View drawerView);
            void OnDrawerSlide(Android.Views.View drawerView, float slideOffset);
            void OnDrawerStateChanged(int newState);
        }

        public class DrawerOpenedEventArgs : EventArgs
        {
            public DrawerOpenedEventArgs(Android.Views.View drawerView) { DrawerView = drawerView; }
            public Android.Views.View DrawerView { get; }
        }
        public class DrawerClosedEventArgs : EventArgs
        {
            public DrawerClosedEventArgs(Android.Views.View drawerView) { DrawerView = drawerView; }
            public Android.Views.View DrawerView { get; }
        }

        readonly HashSet<Android.Views.View> _open = new HashSet<Android.Views.View>();
        readonly List<IDrawerListener> _listeners = new List<IDrawerListener>();

        public DrawerLayout(Context context) : base(context) { }
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected DrawerLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;
        public event EventHandler<DrawerClosedEventArgs> DrawerClosed;

        // The drawers are the children after the first (the content); left/start is the first of them.
        Android.Views.View Drawer(int gravity)
        {
            var drawers = Children.Skip(1).ToList();
            if (drawers.Count == 0) return null;
            var end = gravity == Android.Support.V4.View.GravityCompat.End || gravity == (int)GravityFlags.Right || gravity == (int)GravityFlags.End;
            return end && drawers.Count > 1 ? drawers[1] : drawers[0];
        }

        public void OpenDrawer(int gravity) => OpenDrawer(Drawer(gravity));
        public void OpenDrawer(GravityFlags gravity) => OpenDrawer((int)gravity);
        public void OpenDrawer(Android.Views.View drawerView)
        {
            if (drawerView == null || !_open.Add(drawerView)) return;
            // Opening is instant here: OnDrawerSlide and OnDrawerStateChanged are never called, as
            // they are in Android while the drawer animates.
            foreach (var l in _listeners.ToArray()) l.OnDrawerOpened(drawerView);
            DrawerOpened?.Invoke(this, new DrawerOpenedEventArgs(drawerView));
        }
        public void CloseDrawer(int gravity) => CloseDrawer(Drawer(gravity));
        public void CloseDrawer(GravityFlags gravity) => CloseDrawer((int)gravity);
        public void CloseDrawer(Android.Views.View drawerView)
        {
            if (drawerView == null || !_open.Remove(drawerView)) return;
            foreach (var l in _listeners.ToArray()) l.OnDrawerClosed(drawerView);
            DrawerClosed?.Invoke(this, new DrawerClosedEventArgs(drawerView));
        }
        public void CloseDrawers() { foreach (var d in _open.ToList()) CloseDrawer(d); }
        public bool IsDrawerOpen(int gravity) => Drawer(gravity) is Android.Views.View d && _open.Contains(d);
        public bool IsDrawerOpen(GravityFlags gravity) => IsDrawerOpen((int)gravity);
        public bool IsDrawerOpen(Android.Views.View drawer) => _open.Contains(drawer);
        public bool IsDrawerVisible(int gravity) => IsDrawerOpen(gravity);
        internal bool HostIsOpen(Android.Views.View v) => _open.Contains(v);
        public void AddDrawerListener(IDrawerListener listener) => _listeners.Add(listener);
        public void RemoveDrawerListener(IDrawerListener listener) => _listeners.Remove(listener);
        public void SetDrawerListener(IDrawerListener listener) { _listeners.Clear(); _listeners.Add(listener); }
        /// <summary>
        /// Lock modes, scrim and shadow are ignored in this stub.
        /// </summary>
        public void SetDrawerLockMode(int lockMode) { }
        public void SetDrawerLockMode(int lockMode, int edgeGravity) { }
        public void SetScrimColor(Color color) { }
        public void SetDrawerShadow(int resId, int gravity) { }
    }

    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Never raised in this stub, since there is no swipe gesture to start a refresh.
        /// </summary>
        public event EventHandler Refresh;
        public bool Refreshing { get; set; }
        public void SetColorSchemeResources(params int[] colorResIds) { }
    }

    public class NestedScrollView : Android.Widget.FrameLayout
    {
        public NestedScrollView(Context context) : base(context) { }
        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
