// Stand-in for the Android host: the design support library (TabLayout, Snackbar, NavigationView,
// FloatingActionButton, TextInputLayout, AppBarLayout, CoordinatorLayout) and ConstraintLayout.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.Design.Widget
{
    /// <summary>Tabs: added by the app or taken from a pager's titles (SetupWithViewPager); `select ID N` picks tab N.</summary>
    public class TabLayout : HorizontalScrollView
    {
        public const int ModeScrollable = 0;
        public const int ModeFixed = 1;
        public const int GravityFill = 0;
        public const int GravityCenter = 1;

        public sealed class Tab : Java.Lang.Object
        {
            internal TabLayout Parent;
            internal Tab() { }
            public string Text { get; private set; }
            public Java.Lang.ICharSequence TextFormatted => Text == null ? null : new Java.Lang.String(Text);
            public Java.Lang.Object Tag { get; set; }
            public Drawable Icon { get; private set; }
            public Android.Views.View CustomView { get; private set; }
            public string ContentDescription { get; set; }
            public int Position => Parent?._tabs.IndexOf(this) ?? -1;
            public bool IsSelected => Parent != null && Parent.SelectedTabPosition == Position;
            public Tab SetText(string text) { Text = text; return this; }
            public Tab SetText(int resId) { Text = Parent?.Context.GetString(resId); return this; }
            public Tab SetText(Java.Lang.ICharSequence text) { Text = text?.ToString(); return this; }
            public Tab SetIcon(int resId) { Icon = new Drawable { ResourceId = resId }; return this; }
            public Tab SetIcon(Drawable icon) { Icon = icon; return this; }
            public Tab SetCustomView(Android.Views.View view) { CustomView = view; return this; }
            public Tab SetCustomView(int layoutResId) { CustomView = LayoutInflater.From(Parent.Context).Inflate(layoutResId, null); return this; }
            public Tab SetTag(Java.Lang.Object tag) { Tag = tag; return this; }
            public Tab SetContentDescription(string d) { ContentDescription = d; return this; }
            public void Select() => Parent?.SelectTab(this);
        }

        public interface IOnTabSelectedListener : IJavaObject { void OnTabSelected(Tab tab); void OnTabUnselected(Tab tab); void OnTabReselected(Tab tab); }

        public class TabSelectedEventArgs : EventArgs { public TabSelectedEventArgs(Tab tab) { Tab = tab; } public Tab Tab { get; } }
        public class TabUnselectedEventArgs : EventArgs { public TabUnselectedEventArgs(Tab tab) { Tab = tab; } public Tab Tab { get; } }
        public class TabReselectedEventArgs : EventArgs { public TabReselectedEventArgs(Tab tab) { Tab = tab; } public Tab Tab { get; } }

        readonly List<Tab> _tabs = new List<Tab>();
        readonly List<IOnTabSelectedListener> _listeners = new List<IOnTabSelectedListener>();
        Android.Support.V4.View.ViewPager _pager;
        int _selected = -1;

        public TabLayout(Context context) : base(context) { }
        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected TabLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<TabSelectedEventArgs> TabSelected;
        public event EventHandler<TabUnselectedEventArgs> TabUnselected;
        public event EventHandler<TabReselectedEventArgs> TabReselected;

        public int TabCount => _tabs.Count;
        public int SelectedTabPosition => _selected;
        public int TabMode { get; set; }
        public int TabGravity { get; set; }
        public Tab NewTab() => new Tab { Parent = this };
        public Tab GetTabAt(int index) => index >= 0 && index < _tabs.Count ? _tabs[index] : null;
        public void AddTab(Tab tab) => AddTab(tab, _tabs.Count == 0);
        public void AddTab(Tab tab, bool setSelected) => AddTab(tab, _tabs.Count, setSelected);
        public void AddTab(Tab tab, int position, bool setSelected)
        {
            tab.Parent = this;
            _tabs.Insert(position, tab);
            if (_selected >= position && _selected >= 0 && !setSelected) _selected++;
            if (setSelected) SelectTab(tab);
        }
        public void RemoveAllTabs() { _tabs.Clear(); _selected = -1; }
        /// <summary>
        /// Only the index is clamped here and no listener runs. The support library selects another
        /// tab and notifies listeners when the selected tab is removed.
        /// </summary>
        public void RemoveTabAt(int position) { _tabs.RemoveAt(position); if (_selected >= _tabs.Count) _selected = _tabs.Count - 1; }
        public void AddOnTabSelectedListener(IOnTabSelectedListener listener) => _listeners.Add(listener);
        public void RemoveOnTabSelectedListener(IOnTabSelectedListener listener) => _listeners.Remove(listener);
        public void SetOnTabSelectedListener(IOnTabSelectedListener listener) { _listeners.Clear(); if (listener != null) _listeners.Add(listener); }
        public void ClearOnTabSelectedListeners() => _listeners.Clear();
        public void SetTabTextColors(Color normal, Color selected) { }
        public void SetSelectedTabIndicatorColor(Color color) { }
        public void SetSelectedTabIndicatorHeight(int h) { }
        public void SetTabsFromPagerAdapter(Android.Support.V4.View.PagerAdapter adapter) => FromPager(adapter);

        internal void SelectTab(Tab tab)
        {
            var i = _tabs.IndexOf(tab);
            if (i < 0) return;
            var old = GetTabAt(_selected);
            if (i == _selected)
            {
                foreach (var l in _listeners.ToArray()) l.OnTabReselected(tab);
                TabReselected?.Invoke(this, new TabReselectedEventArgs(tab));
                return;
            }
            _selected = i;
            if (old != null)
            {
                foreach (var l in _listeners.ToArray()) l.OnTabUnselected(old);
                TabUnselected?.Invoke(this, new TabUnselectedEventArgs(old));
            }
            foreach (var l in _listeners.ToArray()) l.OnTabSelected(tab);
            TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
            if (_pager != null && _pager.CurrentItem != i) _pager.CurrentItem = i;
        }

        /// <summary>Tabs follow the pager: one per page with the adapter's titles, selection both ways.</summary>
        public void SetupWithViewPager(Android.Support.V4.View.ViewPager viewPager) => SetupWithViewPager(viewPager, true);
        /// <summary>
        /// The autoRefresh flag is ignored, so adapter changes always rebuild the tabs, unlike the
        /// library when the flag is false.
        /// </summary>
        public void SetupWithViewPager(Android.Support.V4.View.ViewPager viewPager, bool autoRefresh)
        {
            _pager = viewPager;
            if (viewPager == null) return;
            FromPager(viewPager.Adapter);
            viewPager.HostPageChanged += i => { if (i != _selected && GetTabAt(i) is Tab t) SelectTab(t); };
            viewPager.HostAdapterChanged += () => FromPager(viewPager.Adapter);
        }

        void FromPager(Android.Support.V4.View.PagerAdapter adapter)
        {
            var keep = _selected;
            _tabs.Clear();
            _selected = -1;
            if (adapter == null) return;
            for (int i = 0; i < adapter.Count; i++) _tabs.Add(new Tab { Parent = this }.SetText(adapter.GetPageTitleFormatted(i)));
            var cur = _pager?.CurrentItem ?? Math.Max(0, keep);
            if (cur < _tabs.Count) _selected = cur;
        }

        internal IEnumerable<string> HostTabs() => _tabs.Select((t, i) => (i == _selected ? "*" : "") + i + " \"" + t.Text + "\"");
    }

    /// <summary>A snackbar is shown to the driver like a toast; its action runs with `tap snackbar`... not kept: the text is reported.</summary>
    public class Snackbar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2;
        public const int LengthShort = -1;
        public const int LengthLong = 0;

        string _text;
        string _action;
        Android.Views.View _parent;
        Snackbar() { }
        /// <summary>
        /// Returns the view the snackbar was made from, where the library returns the snackbar's
        /// own view.
        /// </summary>
        public Android.Views.View View => _parent;
        public int Duration { get; set; }
        public static Snackbar Make(Android.Views.View view, string text, int duration) => new Snackbar { _parent = view, _text = text, Duration = duration };
        public static Snackbar Make(Android.Views.View view, Java.Lang.ICharSequence text, int duration) => Make(view, text?.ToString(), duration);
        public static Snackbar Make(Android.Views.View view, int resId, int duration) => Make(view, view.Context.GetString(resId), duration);
        /// <summary>
        /// The click handler is discarded and never runs; the library calls it when the action is
        /// tapped.
        /// </summary>
        public Snackbar SetAction(string text, Action<Android.Views.View> clickHandler) { _action = text; return this; }
        public Snackbar SetAction(int resId, Action<Android.Views.View> clickHandler) { _action = _parent.Context.GetString(resId); return this; }
        public Snackbar SetActionTextColor(Color color) => this;
        public Snackbar SetText(string text) { _text = text; return this; }
        public void Show() => Screen.AddEvent("snackbar \"" + _text + "\"" + (_action != null ? " action \"" + _action + "\"" : ""));
        /// <summary>
        /// Nothing stays on the screen to remove here, since Show only records an event.
        /// </summary>
        public void Dismiss() { }
    }

    public class NavigationView : FrameLayout
    {
        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem menuItem) { Handled = handled; MenuItem = menuItem; }
            public bool Handled { get; set; }
            public IMenuItem MenuItem { get; }
        }
        HostMenu _menu;
        public NavigationView(Context context) : base(context) { }
        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;
        public IMenu Menu => _menu ?? (_menu = new HostMenu(Context));
        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, Menu);
        /// <summary>
        /// Counts every child of this view, and the last inflated header comes first because each
        /// one is inserted at 0. The support library counts only header views, in the order they
        /// were added.
        /// </summary>
        public Android.Views.View GetHeaderView(int index) => GetChildAt(index);
        public Android.Views.View InflateHeaderView(int resId) { var v = LayoutInflater.From(Context).Inflate(resId, this, false); AddView(v, 0); return v; }
        /// <summary>
        /// The item is not checked here, unlike the support library.
        /// </summary>
        public void SetCheckedItem(int id) { }
        internal bool HostMenuSelect(int id)
        {
            if (!(_menu?.FindItem(id) is HostMenuItem item) || NavigationItemSelected == null) return false;
            NavigationItemSelected(this, new NavigationItemSelectedEventArgs(true, item));
            return true;
        }
        internal override void ApplyLayoutAttributes(LayoutAttributes a)
        {
            base.ApplyLayoutAttributes(a);
            if (a.Get("menu") is string m) InflateMenu(HostResources.RefValue(m));
        }
    }

    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context) { }
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public void Show() => Visibility = ViewStates.Visible;
        public void Hide() => Visibility = ViewStates.Gone;
        public Android.Content.Res.ColorStateList BackgroundTintList { get; set; }
    }

    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context) { }
        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public string Error { get; set; }
        public bool ErrorEnabled { get; set; }
        public string Hint { get; set; }
        public EditText EditText => Children.OfType<EditText>().FirstOrDefault();
    }

    public class TextInputEditText : EditText
    {
        public TextInputEditText(Context context) : base(context) { }
        public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppBarLayout : LinearLayout
    {
        public AppBarLayout(Context context) : base(context) { }
        public AppBarLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Ignored here; the library expands or collapses the bar.
        /// </summary>
        public void SetExpanded(bool expanded) { }
    }

    public class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context context) : base(context) { }
        public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class CollapsingToolbarLayout : FrameLayout
    {
        public CollapsingToolbarLayout(Context context) : base(context) { }
        public CollapsingToolbarLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public string Title { get; set; }
    }
}

namespace Android.Support.Constraints
{
    public class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout(Context context) : base(context) { }
        public ConstraintLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ConstraintLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected ConstraintLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class Guideline : Android.Views.View
    {
        public Guideline(Context context) : base(context) { }
        public Guideline(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
