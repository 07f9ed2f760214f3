// Stand-in for the Android host: the support library v7 (AppCompatActivity, ActionBar, AlertDialog,
// ActionBarDrawerToggle, RecyclerView with its adapter, holders and layout managers, CardView, Toolbar, SearchView).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        public AppCompatActivity() { }
        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        ActionBar _bar;
        internal Android.Support.V7.Widget.Toolbar HostToolbar;
        public ActionBar SupportActionBar => _bar ?? (_bar = new ActionBar(this));
        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar)
        {
            HostToolbar = toolbar;
            _bar = new ActionBar(this, toolbar);
            if (toolbar != null) toolbar.HostActivity = this;
        }
        internal override HostMenu HostNewOptionsMenu()
        {
            if (HostToolbar == null) return base.HostNewOptionsMenu();
            var menu = (HostMenu)HostToolbar.Menu;
            menu.Clear();
            return menu;
        }
        /// <summary>
        /// Always calls OnBackPressed and returns true; AppCompat instead navigates to the declared
        /// parent activity and returns false when none is declared.
        /// </summary>
        public virtual bool OnSupportNavigateUp() { OnBackPressed(); return true; }
        /// <summary>
        /// Returns a fresh object on each call, while AppCompat hands back the same delegate for
        /// the activity's lifetime.
        /// </summary>
        public AppCompatDelegate Delegate => new AppCompatDelegate();
    }

    public class AppCompatDelegate : Java.Lang.Object
    {
        public static bool CompatVectorFromResourcesEnabled { get; set; }
        /// <summary>
        /// Does nothing and leaves CompatVectorFromResourcesEnabled as it was, while the support
        /// library's method sets that flag.
        /// </summary>
        public static void SetCompatVectorFromResourcesEnabled(bool enabled) { }
    }

    public class ActionBar : Android.App.ActionBar
    {
        readonly AppCompatActivity _a;
        readonly Android.Support.V7.Widget.Toolbar _t;
        internal ActionBar(AppCompatActivity a, Android.Support.V7.Widget.Toolbar t = null) : base(a) { _a = a; _t = t; }
        public override string Title
        {
            get => _t?.Title ?? _a.Title;
            set { if (_t != null) _t.Title = value; _a.Title = value; }
        }
    }

    public class AppCompatDialog : Dialog
    {
        public AppCompatDialog(Context context) : base(context) { }
        public AppCompatDialog(Context context, int theme) : base(context) { }
    }

    public class AlertDialog : Android.App.AlertDialog
    {
        public AlertDialog(Context context) : base(context) { }
        protected AlertDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public new class Builder : AlertBuilder<Builder, AlertDialog>
        {
            public Builder(Context context) : base(context) { }
            /// <summary>
            /// The theme argument is ignored; the support library styles the dialog with it.
            /// </summary>
            public Builder(Context context, int themeResId) : base(context) { }
            protected override AlertDialog NewDialog(Context c) => new AlertDialog(c);
        }
    }

    public class ActionBarDrawerToggle : Java.Lang.Object, Android.Support.V4.Widget.DrawerLayout.IDrawerListener
    {
        readonly Android.Support.V4.Widget.DrawerLayout _drawer;
        public ActionBarDrawerToggle(Android.App.Activity activity, Android.Support.V4.Widget.DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes) { _drawer = drawerLayout; }
        public ActionBarDrawerToggle(Android.App.Activity activity, Android.Support.V4.Widget.DrawerLayout drawerLayout, Android.Support.V7.Widget.Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            _drawer = drawerLayout;
            // Toggles even when DrawerIndicatorEnabled is false; the support library toggles on a
            // navigation click only while the indicator is enabled.
            if (toolbar != null) toolbar.NavigationClick += (s, e) => Toggle();
        }
        void Toggle() { if (_drawer.IsDrawerOpen(Android.Support.V4.View.GravityCompat.Start)) _drawer.CloseDrawer(Android.Support.V4.View.GravityCompat.Start); else _drawer.OpenDrawer(Android.Support.V4.View.GravityCompat.Start); }
        public bool DrawerIndicatorEnabled { get; set; } = true;
        /// <summary>
        /// Does nothing; the support library syncs the indicator icon with the drawer's open state
        /// here.
        /// </summary>
        public void SyncState() { }
        public bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item?.ItemId != Android.Resource.Id.Home || !DrawerIndicatorEnabled) return false;
            Toggle();
            return true;
        }
        public virtual void OnDrawerClosed(Android.Views.View drawerView) { }
        public virtual void OnDrawerOpened(Android.Views.View drawerView) { }
        public virtual void OnDrawerSlide(Android.Views.View drawerView, float slideOffset) { }
        public virtual void OnDrawerStateChanged(int newState) { }
    }
}

namespace Android.Support.V7.Widget
{
    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context) { }
        public CardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected CardView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public float Radius { get; set; }
        public float CardElevation { get; set; }
        public float MaxCardElevation { get; set; }
        public bool UseCompatPadding { get; set; }
        public bool PreventCornerOverlap { get; set; }
        public Android.Content.Res.ColorStateList CardBackgroundColor { get; private set; }
        public void SetCardBackgroundColor(Color color) => CardBackgroundColor = Android.Content.Res.ColorStateList.ValueOf(color);
        public void SetCardBackgroundColor(int color) => SetCardBackgroundColor(new Color(color));
        public void SetCardBackgroundColor(Android.Content.Res.ColorStateList color) => CardBackgroundColor = color;
        public void SetContentPadding(int l, int t, int r, int b) { }
    }

    public class AppCompatTextView : TextView
    {
        public AppCompatTextView(Context context) : base(context) { }
        public AppCompatTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected AppCompatTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatEditText : EditText
    {
        public AppCompatEditText(Context context) : base(context) { }
        public AppCompatEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected AppCompatEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatButton : Button
    {
        public AppCompatButton(Context context) : base(context) { }
        public AppCompatButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected AppCompatButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatCheckBox : CheckBox
    {
        public AppCompatCheckBox(Context context) : base(context) { }
        public AppCompatCheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatCheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected AppCompatCheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatRadioButton : RadioButton
    {
        public AppCompatRadioButton(Context context) : base(context) { }
        public AppCompatRadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatRadioButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected AppCompatRadioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatAutoCompleteTextView : AutoCompleteTextView
    {
        public AppCompatAutoCompleteTextView(Context context) : base(context) { }
        public AppCompatAutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatAutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected AppCompatAutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatImageView : ImageView
    {
        public AppCompatImageView(Context context) : base(context) { }
        public AppCompatImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected AppCompatImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatSpinner : Spinner
    {
        public AppCompatSpinner(Context context) : base(context) { }
        public AppCompatSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>A toolbar: its title, its menu (selected by the driver's `menu ITEMID`) and its navigation button (`menu home`).</summary>
    public class Toolbar : ViewGroup
    {
        public interface IOnMenuItemClickListener : IJavaObject { bool OnMenuItemClick(IMenuItem item); }
        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; }
            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }
        public class NavigationClickEventArgs : EventArgs { }

        HostMenu _menu;
        internal Android.App.Activity HostActivity;

        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Toolbar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected Toolbar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public event EventHandler<NavigationClickEventArgs> NavigationClick;
        IOnMenuItemClickListener _menuListener;

        public string Title { get; set; }
        public string Subtitle { get; set; }
        public Java.Lang.ICharSequence TitleFormatted { get => Title == null ? null : new Java.Lang.String(Title); set => Title = value?.ToString(); }
        public void SetTitle(int resId) => Title = Context.GetString(resId);
        public void SetSubtitle(int resId) => Subtitle = Context.GetString(resId);
        /// <summary>
        /// Title colors, navigation icon and logo are dropped here; Android's Toolbar shows them.
        /// </summary>
        public void SetTitleTextColor(Color color) { }
        public void SetSubtitleTextColor(Color color) { }
        public void SetNavigationIcon(int resId) { }
        public void SetNavigationIcon(Drawable icon) { }
        public void SetLogo(int resId) { }
        /// <summary>
        /// Adds a handler on each call, so earlier listeners keep firing; Android replaces the one
        /// listener set before.
        /// </summary>
        public void SetNavigationOnClickListener(Android.Views.View.IOnClickListener l) => NavigationClick += (s, e) => l.OnClick(this);
        public void SetOnMenuItemClickListener(IOnMenuItemClickListener l) => _menuListener = l;
        public IMenu Menu => _menu ?? (_menu = new HostMenu(Context));
        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, Menu);
        public bool HostHasMenu => _menu != null && _menu.Size() > 0;

        internal bool HostMenuSelect(int id)
        {
            if (id == Android.Resource.Id.Home)
            {
                if (NavigationClick == null) return false;
                NavigationClick(this, new NavigationClickEventArgs());
                return true;
            }
            if (!(_menu?.FindItem(id) is HostMenuItem item)) return false;
            if (item.ClickListener != null && item.ClickListener.OnMenuItemClick(item)) return true;
            if (_menuListener != null) { _menuListener.OnMenuItemClick(item); return true; }
            if (MenuItemClick != null) { MenuItemClick(this, new MenuItemClickEventArgs(true, item)); return true; }
            return false;
        }

        internal IEnumerable<string> HostDescribe()
        {
            if (Title != null) yield return "title=\"" + Title + "\"";
            if (_menu != null && _menu.Size() > 0)
                yield return "menu: " + string.Join(", ", _menu.All().Where(i => i.IsVisible).Select(i => (Screen.Id(i.ItemId) ?? "-") + " \"" + i.Title + "\""));
        }
    }

    /// <summary>A search view: the driver's `type ID TEXT` sets its query and raises QueryTextChange.</summary>
    public class SearchView : LinearLayoutCompat
    {
        public interface IOnQueryTextListener : IJavaObject { bool OnQueryTextChange(string newText); bool OnQueryTextSubmit(string query); }
        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText) { Handled = handled; NewText = newText; }
            public bool Handled { get; set; }
            public string NewText { get; }
        }
        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(bool handled, string query) { Handled = handled; Query = query; }
            public bool Handled { get; set; }
            public string Query { get; }
        }
        public class CloseEventArgs : EventArgs { public bool Handled { get; set; } }

        public SearchView(Context context) : base(context) { }
        public SearchView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected SearchView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;
        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;
        public event EventHandler<CloseEventArgs> Close;
        IOnQueryTextListener _listener;
        public void SetOnQueryTextListener(IOnQueryTextListener l) => _listener = l;

        public string Query { get; private set; } = "";
        public Java.Lang.ICharSequence QueryFormatted => new Java.Lang.String(Query);
        public string QueryHint { get; set; }
        public bool Iconified { get; set; } = true;
        public bool SubmitButtonEnabled { get; set; }
        public int MaxWidth { get; set; }
        public void SetIconifiedByDefault(bool iconified) => Iconified = iconified;
        public void SetQueryHint(string hint) => QueryHint = hint;

        public void SetQuery(string query, bool submit)
        {
            Query = query ?? "";
            if (_listener != null) _listener.OnQueryTextChange(Query);
            QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(false, Query));
            // Submits even an empty query; Android's SearchView submits only when submit is true
            // and the query is not empty.
            if (submit)
            {
                if (_listener != null) _listener.OnQueryTextSubmit(Query);
                QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(false, Query));
            }
        }
        public void SetQuery(Java.Lang.ICharSequence query, bool submit) => SetQuery(query?.ToString(), submit);
        internal void HostClose() => Close?.Invoke(this, new CloseEventArgs());
    }

    public class LinearLayoutCompat : LinearLayout
    {
        public LinearLayoutCompat(Context context) : base(context) { }
        public LinearLayoutCompat(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected LinearLayoutCompat(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;
        public LinearLayoutManager(Context context) { Orientation = Vertical; }
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; ReverseLayout = reverseLayout; }
        /// <summary>
        /// Attributes are not read, so Orientation stays 0 (Horizontal); the support library reads
        /// them and falls back to vertical.
        /// </summary>
        public LinearLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) { }
        protected LinearLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) { }
        public int Orientation { get; set; }
        public bool ReverseLayout { get; set; }
        public bool StackFromEnd { get; set; }
        /// <summary>
        /// Since every position is bound, with n rows first is 0 and last is n-1 whatever is on
        /// screen; Android reports only rows actually laid out in view.
        /// </summary>
        public int FindFirstVisibleItemPosition() => HostRecycler?.HostHolders.Count > 0 ? 0 : -1;
        public int FindLastVisibleItemPosition() => (HostRecycler?.HostHolders.Count ?? 0) - 1;
        public int FindFirstCompletelyVisibleItemPosition() => FindFirstVisibleItemPosition();
        public int FindLastCompletelyVisibleItemPosition() => FindLastVisibleItemPosition();
        /// <summary>
        /// No-op here, as are ScrollToPosition and SmoothScrollToPosition on RecyclerView; Android
        /// scrolls the list.
        /// </summary>
        public void ScrollToPositionWithOffset(int position, int offset) { }
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public abstract class SpanSizeLookup : Java.Lang.Object { public abstract int GetSpanSize(int position); }
        public GridLayoutManager(Context context, int spanCount) : base(context) { SpanCount = spanCount; }
        public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout) { SpanCount = spanCount; }
        public int SpanCount { get; set; }
        /// <summary>
        /// The lookup is dropped; Android asks it for each position's span width.
        /// </summary>
        public void SetSpanSizeLookup(SpanSizeLookup lookup) { }
    }

    public class StaggeredGridLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;
        public StaggeredGridLayoutManager(int spanCount, int orientation) { SpanCount = spanCount; }
        public int SpanCount { get; set; }
    }

    public class DefaultItemAnimator : RecyclerView.ItemAnimator { }

    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;
        public DividerItemDecoration(Context context, int orientation) { }
        public void SetDrawable(Drawable drawable) { }
    }

    /// <summary>A recycler view: the host asks its adapter for view holders and binds each position, as
    /// Android's layout pass does, so every row is in the tree; holders are reused by view type.</summary>
    public class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1;

        public abstract class Adapter : Java.Lang.Object
        {
            internal RecyclerView HostOwner;
            protected Adapter() { }
            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) { }
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual void OnBindViewHolder(ViewHolder holder, int position, IList<Java.Lang.Object> payloads) => OnBindViewHolder(holder, position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => NoPosition;
            public bool HasStableIds { get; set; }
            public void SetHasStableIds(bool hasStableIds) => HasStableIds = hasStableIds;
            public virtual void OnViewRecycled(Java.Lang.Object holder) { }
            public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView) { }
            public virtual void OnDetachedFromRecyclerView(RecyclerView recyclerView) { }
            public virtual void OnViewAttachedToWindow(Java.Lang.Object holder) { }
            public virtual void OnViewDetachedFromWindow(Java.Lang.Object holder) { }
            /// <summary>
            /// Every notify call, whatever range it names, schedules one full rebind of all
            /// positions through RequestHostLayout; Android updates only the named items.
            /// </summary>
            public void NotifyDataSetChanged() => HostOwner?.RequestHostLayout();
            public void NotifyItemChanged(int position) => HostOwner?.RequestHostLayout();
            public void NotifyItemChanged(int position, Java.Lang.Object payload) => HostOwner?.RequestHostLayout();
            public void NotifyItemInserted(int position) => HostOwner?.RequestHostLayout();
            public void NotifyItemRemoved(int position) => HostOwner?.RequestHostLayout();
            public void NotifyItemMoved(int fromPosition, int toPosition) => HostOwner?.RequestHostLayout();
            public void NotifyItemRangeChanged(int positionStart, int itemCount) => HostOwner?.RequestHostLayout();
            public void NotifyItemRangeChanged(int positionStart, int itemCount, Java.Lang.Object payload) => HostOwner?.RequestHostLayout();
            public void NotifyItemRangeInserted(int positionStart, int itemCount) => HostOwner?.RequestHostLayout();
            public void NotifyItemRangeRemoved(int positionStart, int itemCount) => HostOwner?.RequestHostLayout();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            internal int HostPosition = NoPosition;
            internal int HostViewType;
            internal RecyclerView HostOwner;
            protected ViewHolder(Android.Views.View itemView)
            {
                ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null");
            }
            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) { }
            public Android.Views.View ItemView { get; set; }
            public int AdapterPosition => HostPosition;
            public int LayoutPosition => HostPosition;
            public int Position => HostPosition;
            public int OldPosition => NoPosition;
            public int ItemViewType => HostViewType;
            public long ItemId => HostOwner?.GetAdapter()?.GetItemId(HostPosition) ?? NoPosition;
            public bool IsRecyclable { get; set; } = true;
            public void SetIsRecyclable(bool recyclable) => IsRecyclable = recyclable;
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView HostRecycler;
            public virtual bool CanScrollVertically() => true;
            public virtual bool CanScrollHorizontally() => false;
            public int ChildCount => HostRecycler?.ChildCount ?? 0;
            public Android.Views.View GetChildAt(int index) => HostRecycler?.GetChildAt(index);
            public Android.Views.View FindViewByPosition(int position) => HostRecycler?.FindViewHolderForAdapterPosition(position)?.ItemView;
            public int ItemCount => HostRecycler?.GetAdapter()?.ItemCount ?? 0;
            public virtual void ScrollToPosition(int position) { }
            public bool AutoMeasureEnabled { get; set; }
            /// <summary>
            /// Saves nothing, and OnRestoreInstanceState ignores its state; the support library's
            /// LinearLayoutManager saves and restores the scroll position.
            /// </summary>
            public virtual IParcelable OnSaveInstanceState() => new SavedState();
            public virtual void OnRestoreInstanceState(IParcelable state) { }
            sealed class SavedState : Java.Lang.Object, IParcelable { }
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            public virtual void GetItemOffsets(Rect outRect, Android.Views.View view, RecyclerView parent, State state) { }
            public virtual void OnDraw(Canvas c, RecyclerView parent, State state) { }
        }

        public abstract class ItemAnimator : Java.Lang.Object
        {
            public long AddDuration { get; set; }
            public long RemoveDuration { get; set; }
            public long ChangeDuration { get; set; }
            public long MoveDuration { get; set; }
        }

        public class State : Java.Lang.Object { }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState) { }
        }

        public interface IOnItemTouchListener : IJavaObject { }

        public class RecycledViewPool : Java.Lang.Object { public void SetMaxRecycledViews(int viewType, int max) { } }

        Adapter _adapter;
        LayoutManager _layout;
        ItemAnimator _animator = new DefaultItemAnimator();
        internal readonly List<ViewHolder> HostHolders = new List<ViewHolder>();
        readonly List<OnScrollListener> _scroll = new List<OnScrollListener>();
        bool _posted;

        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }
        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<ScrollEventArgs> Scroll;
        public class ScrollEventArgs : EventArgs { public ScrollEventArgs(int dx, int dy) { Dx = dx; Dy = dy; } public int Dx { get; } public int Dy { get; } }
        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;
        public class ScrollStateChangedEventArgs : EventArgs { public ScrollStateChangedEventArgs(int s) { NewState = s; } public int NewState { get; } }

        public Adapter GetAdapter() => _adapter;
        public void SetAdapter(Adapter adapter)
        {
            if (_adapter != null) { _adapter.OnDetachedFromRecyclerView(this); _adapter.HostOwner = null; }
            _adapter = adapter;
            foreach (var h in HostHolders) h.HostOwner = null;
            HostHolders.Clear();
            RemoveAllViews();
            if (adapter != null) { adapter.HostOwner = this; adapter.OnAttachedToRecyclerView(this); }
            RequestHostLayout();
        }
        public void SwapAdapter(Adapter adapter, bool removeAndRecycleExistingViews) => SetAdapter(adapter);
        public LayoutManager GetLayoutManager() => _layout;
        public void SetLayoutManager(LayoutManager layout) { _layout = layout; if (layout != null) layout.HostRecycler = this; RequestHostLayout(); }
        public ItemAnimator GetItemAnimator() => _animator;
        public void SetItemAnimator(ItemAnimator animator) => _animator = animator;
        /// <summary>
        /// Decorations are not kept or drawn here; Android stores them and applies their offsets
        /// and drawing.
        /// </summary>
        public void AddItemDecoration(ItemDecoration decor) { }
        public void AddItemDecoration(ItemDecoration decor, int index) { }
        public void RemoveItemDecoration(ItemDecoration decor) { }
        public void SetHasFixedSize(bool hasFixedSize) { }
        public bool HasFixedSize { get; set; }
        public bool NestedScrollingEnabled { get; set; } = true;
        public void SetItemViewCacheSize(int size) { }
        public void SetRecycledViewPool(RecycledViewPool pool) { }
        public void AddOnScrollListener(OnScrollListener listener) => _scroll.Add(listener);
        public void RemoveOnScrollListener(OnScrollListener listener) => _scroll.Remove(listener);
        public void ClearOnScrollListeners() => _scroll.Clear();
        public void AddOnItemTouchListener(IOnItemTouchListener listener) { }
        public void ScrollToPosition(int position) { }
        public void SmoothScrollToPosition(int position) { }
        public void SmoothScrollBy(int dx, int dy) { }
        /// <summary>
        /// False even while HostLayout is binding rows; Android reports true during its layout
        /// pass.
        /// </summary>
        public bool IsComputingLayout => false;

        public int GetChildAdapterPosition(Android.Views.View child) => HolderOf(child)?.HostPosition ?? NoPosition;
        public int GetChildLayoutPosition(Android.Views.View child) => GetChildAdapterPosition(child);
        public int GetChildPosition(Android.Views.View child) => GetChildAdapterPosition(child);
        public long GetChildItemId(Android.Views.View child) => HolderOf(child)?.ItemId ?? NoPosition;
        public ViewHolder GetChildViewHolder(Android.Views.View child) => HolderOf(child) ?? throw new Java.Lang.IllegalArgumentException("View " + child + " is not a direct child of " + this);
        public ViewHolder FindContainingViewHolder(Android.Views.View view) { for (var v = view; v != null; v = v.Parent as Android.Views.View) { var h = HolderOf(v); if (h != null) return h; } return null; }
        public Android.Views.View FindContainingItemView(Android.Views.View view) => FindContainingViewHolder(view)?.ItemView;
        public ViewHolder FindViewHolderForAdapterPosition(int position) => HostHolders.FirstOrDefault(h => h.HostPosition == position);
        public ViewHolder FindViewHolderForLayoutPosition(int position) => FindViewHolderForAdapterPosition(position);
        public ViewHolder FindViewHolderForItemId(long id) => HostHolders.FirstOrDefault(h => h.ItemId == id);
        ViewHolder HolderOf(Android.Views.View child) => HostHolders.FirstOrDefault(h => h.ItemView == child);

        internal void RequestHostLayout()
        {
            if (_posted) return;
            _posted = true;
            UiThread.Post(() => { _posted = false; HostLayout(); });
        }

        /// <summary>Binds a holder for every position, reusing the holders of the last pass by view type.</summary>
        internal void HostLayout()
        {
            var old = HostHolders.ToList();
            HostHolders.Clear();
            RemoveAllViews();
            if (_adapter == null || _layout == null) { foreach (var h in old) _adapter?.OnViewRecycled(h); return; }
            var n = _adapter.ItemCount;
            for (int i = 0; i < n; i++)
            {
                var type = _adapter.GetItemViewType(i);
                var holder = old.FirstOrDefault(h => h.HostPosition == i && h.HostViewType == type) ?? old.FirstOrDefault(h => h.HostViewType == type);
                if (holder != null) old.Remove(holder);
                else
                {
                    holder = _adapter.OnCreateViewHolder(this, type);
                    if (holder == null) throw new Java.Lang.IllegalStateException("onCreateViewHolder returned null");
                    holder.HostViewType = type;
                }
                holder.HostOwner = this;
                holder.HostPosition = i;
                if (holder.ItemView.Parent is ViewGroup p) p.RemoveView(holder.ItemView);
                // Always an empty payload list, even after NotifyItemChanged with a payload;
                // Android passes the collected payloads for a partial bind.
                _adapter.OnBindViewHolder(holder, i, new List<Java.Lang.Object>());
                HostHolders.Add(holder);
                AddView(holder.ItemView);
            }
            foreach (var h in old) { h.HostPosition = NoPosition; _adapter.OnViewRecycled(h); }
        }

        internal ViewHolder HostRow(int n)
        {
            if (n < 0 || n >= HostHolders.Count) throw new ArgumentOutOfRangeException(nameof(n), "no row " + n + " (" + HostHolders.Count + " rows)");
            return HostHolders[n];
        }
    }
}

namespace Android.Support.V7.Widget.Helper
{
    public class ItemTouchHelper : RecyclerView.ItemDecoration
    {
        public const int Left = 4;
        public const int Right = 8;
        public const int Up = 1;
        public const int Down = 2;

        public abstract class Callback : Java.Lang.Object
        {
            public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);
            public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);
            public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);
            /// <summary>
            /// Puts drag in the low byte and swipe in the next; the support library sets swipe|drag
            /// in the idle byte, swipe shifted by 8 and drag by 16. Example drag 3, swipe 12: here
            /// 3 | 3072 = 3075, there 15 | 3072 | 196608 = 199695.
            /// </summary>
            public static int MakeMovementFlags(int dragFlags, int swipeFlags) => dragFlags | swipeFlags << 8;
            public virtual bool IsLongPressDragEnabled => false;
            public virtual bool IsItemViewSwipeEnabled => true;
        }

        public abstract class SimpleCallback : Callback
        {
            readonly int _drag, _swipe;
            protected SimpleCallback(int dragDirs, int swipeDirs) { _drag = dragDirs; _swipe = swipeDirs; }
            public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) => MakeMovementFlags(_drag, _swipe);
        }

        readonly Callback _callback;
        public ItemTouchHelper(Callback callback) { _callback = callback; }
        /// <summary>
        /// Does nothing, so the callback is never asked for flags and OnMove and OnSwiped never
        /// run; the support library hooks touch handling so drags and swipes reach the callback.
        /// </summary>
        public void AttachToRecyclerView(RecyclerView recyclerView) { }
    }
}
