// Stand-in for the Android host: TabHost and TabWidget. A tab's content is a view id, a view factory or an
// activity intent; an activity tab runs embedded in the tab content, as Android's LocalActivityManager does.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class TabWidget : LinearLayout
    {
        public TabWidget(Context context) : base(context) { }
        public TabWidget(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int TabCount => ChildCount;
        public View GetChildTabViewAt(int index) => GetChildAt(index);
        public bool StripEnabled { get; set; }
    }

    public class TabHost : FrameLayout
    {
        public class TabSpec : Java.Lang.Object
        {
            internal string Label;
            internal View IndicatorView;
            internal int ContentId;
            internal Intent ContentIntent;
            internal Func<string, View> Factory;
            internal TabSpec(string tag) { Tag = tag; }
            public string Tag { get; }
            public TabSpec SetIndicator(string label) { Label = label; return this; }
            /// <summary>
            /// The icon is dropped and only the label is kept, whereas Android shows both in the
            /// indicator.
            /// </summary>
            public TabSpec SetIndicator(string label, Drawable icon) { Label = label; return this; }
            public TabSpec SetIndicator(Java.Lang.ICharSequence label) { Label = label?.ToString(); return this; }
            public TabSpec SetIndicator(View view) { IndicatorView = view; return this; }
            /// <summary>
            /// Only the id is kept and looked up when the tab is first shown, so an unknown id
            /// leaves the tab empty; Android looks the view up here, hides it, and throws if it is
            /// not found.
            /// </summary>
            public TabSpec SetContent(int viewId) { ContentId = viewId; return this; }
            public TabSpec SetContent(Intent intent) { ContentIntent = intent; return this; }
            public TabSpec SetContent(ITabContentFactory factory) { Factory = factory.CreateTabContent; return this; }
        }

        public interface ITabContentFactory : IJavaObject { View CreateTabContent(string tag); }

        public class TabChangeEventArgs : EventArgs
        {
            public TabChangeEventArgs(string tabId) { TabId = tabId; }
            public string TabId { get; }
        }

        readonly List<TabSpec> _tabs = new List<TabSpec>();
        readonly Dictionary<TabSpec, View> _content = new Dictionary<TabSpec, View>();
        readonly Dictionary<TabSpec, Activity> _activities = new Dictionary<TabSpec, Activity>();
        internal Activity HostOwner;
        int _current = -1;

        public TabHost(Context context) : base(context) { }
        public TabHost(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected TabHost(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<TabChangeEventArgs> TabChanged;
        public TabWidget TabWidget => FindViewById<TabWidget>(Android.Resource.Id.Tabs);
        public FrameLayout TabContentView => FindViewById<FrameLayout>(Android.Resource.Id.TabContent);
        public int TabCount => _tabs.Count;
        /// <summary>
        /// Both Setup overloads do nothing: the tab strip and content frame are found by id on each
        /// access, and the activity manager argument is ignored; Android's Setup throws when the
        /// tab widget is missing.
        /// </summary>
        public void Setup() { }
        public void Setup(LocalActivityManager activityGroup) { }
        public TabSpec NewTabSpec(string tag) => new TabSpec(tag);

        public void AddTab(TabSpec tabSpec)
        {
            _tabs.Add(tabSpec);
            var indicator = tabSpec.IndicatorView ?? new TextView(Context) { Text = tabSpec.Label ?? "" };
            var w = TabWidget;
            if (w != null)
            {
                var index = _tabs.Count - 1;
                indicator.DefaultClick = () => CurrentTab = index;
                w.AddView(indicator);
            }
            if (_current < 0) CurrentTab = 0;
        }

        public void ClearAllTabs()
        {
            foreach (var a in _activities.Values) { a.HostPause(); a.HostStop(); a.HostDestroy(); }
            _activities.Clear(); _content.Clear(); _tabs.Clear(); _current = -1;
            TabWidget?.RemoveAllViews();
            TabContentView?.RemoveAllViews();
        }

        public string CurrentTabTag => _current >= 0 ? _tabs[_current].Tag : null;
        public View CurrentView => _current >= 0 && _content.TryGetValue(_tabs[_current], out var v) ? v : null;
        public View CurrentTabView => _current >= 0 ? TabWidget?.GetChildAt(_current) : null;
        public void SetCurrentTabByTag(string tag) { var i = _tabs.FindIndex(t => t.Tag == tag); if (i >= 0) CurrentTab = i; }

        public int CurrentTab
        {
            get => _current;
            set
            {
                if (value < 0 || value >= _tabs.Count || value == _current) return;
                var old = _current >= 0 ? _tabs[_current] : null;
                if (old != null)
                {
                    if (_content.TryGetValue(old, out var ov)) ov.Visibility = ViewStates.Gone;
                    if (_activities.TryGetValue(old, out var oa)) oa.HostPause();
                }
                _current = value;
                var spec = _tabs[value];
                ShowContent(spec);
                for (int i = 0; i < (TabWidget?.ChildCount ?? 0); i++) TabWidget.GetChildAt(i).Selected = i == value;
                TabChanged?.Invoke(this, new TabChangeEventArgs(spec.Tag));
            }
        }

        void ShowContent(TabSpec spec)
        {
            var container = TabContentView ?? this;
            if (_content.TryGetValue(spec, out var v))
            {
                v.Visibility = ViewStates.Visible;
                var owner0 = HostOwner ?? Context as Activity;
                _activities.TryGetValue(spec, out var a);
                if (owner0 != null) owner0.HostChildActivity = a;
                if (owner0 is ActivityGroup g0 && a != null) g0.LocalActivityManager.Current = a;
                if (a != null && a.HostState == HostLifecycle.Paused) a.HostResume();
                return;
            }
            if (spec.ContentIntent != null)
            {
                var owner = HostOwner ?? Context as Activity;
                var child = ActivityManager.Embed(spec.ContentIntent, owner);
                _activities[spec] = child;
                if (owner is ActivityGroup g) { g.LocalActivityManager.Children[spec.Tag] = child; g.LocalActivityManager.Current = child; }
                if (owner != null) owner.HostChildActivity = child;
                v = child.HostDecor;
                container.AddView(v);
            }
            else if (spec.Factory != null) { v = spec.Factory(spec.Tag); container.AddView(v); }
            else v = FindViewById(spec.ContentId);
            if (v != null) { v.Visibility = ViewStates.Visible; _content[spec] = v; }
        }

        internal IEnumerable<string> HostTabs() => _tabs.Select((t, i) => (i == _current ? "*" : "") + i + " " + t.Tag);
    }
}
