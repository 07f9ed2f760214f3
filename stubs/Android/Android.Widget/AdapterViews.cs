// Stand-in for the Android host: adapter views. The host asks the adapter for its rows as Android does
// (GetView for each position when the adapter is set or changes), so the rows are in the view tree.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Host;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public abstract class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;

        public interface IOnItemClickListener : IJavaObject { void OnItemClick(AdapterView parent, View view, int position, long id); }
        public interface IOnItemLongClickListener : IJavaObject { bool OnItemLongClick(AdapterView parent, View view, int position, long id); }
        public interface IOnItemSelectedListener : IJavaObject { void OnItemSelected(AdapterView parent, View view, int position, long id); void OnNothingSelected(AdapterView parent); }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
        public class ItemLongClickEventArgs : EventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) { Handled = handled; Parent = parent; View = view; Position = position; Id = id; }
            public bool Handled { get; set; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
        public class NothingSelectedEventArgs : EventArgs
        {
            public NothingSelectedEventArgs(AdapterView parent) { Parent = parent; }
            public AdapterView Parent { get; }
        }

        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<NothingSelectedEventArgs> NothingSelected;
        public IOnItemClickListener OnItemClickListener { get; set; }
        public IOnItemLongClickListener OnItemLongClickListener { get; set; }
        public IOnItemSelectedListener OnItemSelectedListener { get; set; }

        internal abstract IAdapter RawAdapter { get; }
        public int Count => RawAdapter?.Count ?? 0;
        public View EmptyView { get; set; }
        public int FirstVisiblePosition => 0;
        /// <summary>
        /// Every row counts as visible: the first is 0 and the last is the final row built, whereas
        /// Android reports only the rows on screen.
        /// </summary>
        public int LastVisiblePosition => Rows.Count - 1;
        public Java.Lang.Object GetItemAtPosition(int position) => RawAdapter?.GetItem(position);
        public long GetItemIdAtPosition(int position) => RawAdapter?.GetItemId(position) ?? -1;
        public int GetPositionForView(View view)
        {
            for (var v = view; v != null; v = v.Parent as View)
            {
                var i = Rows.IndexOf(v);
                if (i >= 0) return i;
            }
            return InvalidPosition;
        }

        int _selected = InvalidPosition;
        public virtual int SelectedItemPosition => _selected;
        public long SelectedItemId => _selected >= 0 ? GetItemIdAtPosition(_selected) : long.MinValue;
        public Java.Lang.Object SelectedItem => _selected >= 0 && _selected < Count ? GetItemAtPosition(_selected) : null;
        public View SelectedView => _selected >= 0 && _selected < Rows.Count ? Rows[_selected] : null;

        public virtual void SetSelection(int position)
        {
            if (position == _selected) return;
            _selected = position;
            if (FiresSelection) UiThread.Post(() => FireSelected());
        }
        internal virtual bool FiresSelection => false;
        internal void SetSelectedQuiet(int position) => _selected = position;

        internal void FireSelected()
        {
            if (_selected >= 0 && _selected < Count)
            {
                var v = SelectedView;
                OnItemSelectedListener?.OnItemSelected(this, v, _selected, GetItemIdAtPosition(_selected));
                ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, v, _selected, GetItemIdAtPosition(_selected)));
            }
            else
            {
                OnItemSelectedListener?.OnNothingSelected(this);
                NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this));
            }
        }

        public virtual bool PerformItemClick(View view, int position, long id)
        {
            if (OnItemClickListener != null) { OnItemClickListener.OnItemClick(this, view, position, id); return true; }
            if (ItemClick != null) { ItemClick(this, new ItemClickEventArgs(this, view, position, id)); return true; }
            return false;
        }

        internal bool PerformItemLongClick(View view, int position, long id)
        {
            if (OnItemLongClickListener != null) return OnItemLongClickListener.OnItemLongClick(this, view, position, id);
            if (ItemLongClick != null) { var e = new ItemLongClickEventArgs(true, this, view, position, id); ItemLongClick(this, e); return e.Handled; }
            return false;
        }

        // The rows the adapter gave, in order.
        internal readonly List<View> Rows = new List<View>();
        bool _layoutPosted;
        IAdapter _observed;

        sealed class HostObserver : DataSetObserver
        {
            readonly AdapterView _v;
            public HostObserver(AdapterView v) { _v = v; }
            public override void OnChanged() => _v.RequestHostLayout();
            public override void OnInvalidated() => _v.RequestHostLayout();
        }

        internal void AttachAdapter(IAdapter adapter)
        {
            if (_observed != null) _observed.UnregisterDataSetObserver(_obs ?? (_obs = new HostObserver(this)));
            _observed = adapter;
            adapter?.RegisterDataSetObserver(_obs ?? (_obs = new HostObserver(this)));
            RequestHostLayout();
        }
        HostObserver _obs;

        /// <summary>Asks for the rows again on the next turn of the loop (Android's layout pass).</summary>
        internal void RequestHostLayout()
        {
            if (_layoutPosted) return;
            _layoutPosted = true;
            UiThread.Post(() => { _layoutPosted = false; HostLayout(); });
        }

        internal virtual void HostLayout()
        {
            var adapter = RawAdapter;
            var old = Rows.ToList();
            var oldTypes = _rowTypes.ToList();
            RemoveAllViews();
            Rows.Clear();
            _rowTypes.Clear();
            if (adapter == null) return;
            var n = adapter.Count;
            // Each position gets a row, not only those on screen as in Android, and the convert
            // view handed over is the previous row at the same position when its view type
            // matches, rather than a view from Android's recycler.
            for (int i = 0; i < n; i++)
            {
                var type = adapter.GetItemViewType(i);
                View convert = i < old.Count && oldTypes[i] == type ? old[i] : null;
                var row = HostRow(adapter, i, convert);
                if (row == null) throw new Java.Lang.NullPointerException("Adapter.getView returned null for position " + i);
                if (row.Parent is ViewGroup p) p.RemoveView(row);
                Rows.Add(row);
                _rowTypes.Add(type);
                AddView(row);
            }
            if (EmptyView != null) EmptyView.Visibility = n == 0 ? ViewStates.Visible : ViewStates.Gone;
        }
        readonly List<int> _rowTypes = new List<int>();

        internal virtual View HostRow(IAdapter adapter, int position, View convert) => adapter.GetView(position, convert, this);

        /// <summary>The driver's `row ID N`: a tap on row N.</summary>
        internal virtual void HostTapRow(int n)
        {
            if (n < 0 || n >= Rows.Count) throw new ArgumentOutOfRangeException(nameof(n), "no row " + n + " (" + Rows.Count + " rows)");
            PerformItemClick(Rows[n], n, RawAdapter.GetItemId(n));
        }

        internal virtual void HostLongTapRow(int n)
        {
            if (n < 0 || n >= Rows.Count) throw new ArgumentOutOfRangeException(nameof(n), "no row " + n + " (" + Rows.Count + " rows)");
            PerformItemLongClick(Rows[n], n, RawAdapter.GetItemId(n));
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        T _adapter;
        public virtual T Adapter { get => _adapter; set { _adapter = value; AttachAdapter(value); OnHostAdapterSet(); } }
        internal virtual void OnHostAdapterSet() { }
        internal override IAdapter RawAdapter => _adapter;
    }

    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2, MultipleModal = 3 }

    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        public interface IOnScrollListener : IJavaObject { void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount); void OnScrollStateChanged(AbsListView view, ScrollState scrollState); }
        public enum ScrollState { Idle = 0, TouchScroll = 1, Fling = 2 }
        public class ScrollEventArgs : EventArgs { }

        protected AbsListView(Context context) : base(context) { }
        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<ScrollEventArgs> Scroll;
        public ChoiceMode ChoiceMode { get; set; }
        public bool FastScrollEnabled { get; set; }
        public bool TextFilterEnabled { get; set; }
        public bool SmoothScrollbarEnabled { get; set; }
        public int CheckedItemPosition { get; private set; } = InvalidPosition;
        public int CheckedItemCount => _checked.Count;
        readonly HashSet<int> _checked = new HashSet<int>();
        public void SetItemChecked(int position, bool value)
        {
            if (ChoiceMode == ChoiceMode.Single) { _checked.Clear(); CheckedItemPosition = value ? position : InvalidPosition; }
            if (value) _checked.Add(position); else _checked.Remove(position);
        }
        public bool IsItemChecked(int position) => _checked.Contains(position);
        public void ClearChoices() { _checked.Clear(); CheckedItemPosition = InvalidPosition; }
        /// <summary>
        /// The listener is dropped and never called, whereas Android reports scroll changes to it.
        /// </summary>
        public void SetOnScrollListener(IOnScrollListener l) { }
        public void SmoothScrollToPosition(int position) { }
        public void SetSelectionFromTop(int position, int y) => SetSelection(position);
        public void InvalidateViews() => RequestHostLayout();
        public override bool PerformItemClick(View view, int position, long id)
        {
            if (ChoiceMode != ChoiceMode.None) SetItemChecked(position, ChoiceMode == ChoiceMode.Single || !IsItemChecked(position));
            return base.PerformItemClick(view, position, id);
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Android.Graphics.Drawables.Drawable Divider { get; set; }
        public int DividerHeight { get; set; }
        public bool ItemsCanFocus { get; set; }
        /// <summary>
        /// Header and footer views are ignored and both counts stay 0, whereas Android adds them to
        /// the list around the adapter's rows.
        /// </summary>
        public void AddHeaderView(View v) { }
        public void AddFooterView(View v) { }
        public bool RemoveFooterView(View v) => true;
        public bool RemoveHeaderView(View v) => true;
        public int HeaderViewsCount => 0;
        public int FooterViewsCount => 0;
        public override void SetSelection(int position) => SetSelectedQuiet(position);
        internal override void OnHostInflated() => HostEntries(this);

        internal static void HostEntries(AbsListView v)
        {
            var entries = v.HostEntriesName;
            if (entries != null) v.Adapter = new ArrayAdapter<string>(v.Context, Android.Resource.Layout.SimpleListItem1, HostResources.ArrayByName(entries));
        }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context) { }
        public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected GridView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public int NumColumns { get; set; } = 1;
        public void SetNumColumns(int n) => NumColumns = n;
        /// <summary>
        /// Column width, spacing and stretch mode are ignored here; Android uses them to lay out
        /// the grid.
        /// </summary>
        public void SetColumnWidth(int w) { }
        public void SetHorizontalSpacing(int s) { }
        public void SetVerticalSpacing(int s) { }
        public void SetStretchMode(StretchMode mode) { }
        public override void SetSelection(int position) => SetSelectedQuiet(position);
    }

    public enum StretchMode { NoStretch = 0, StretchSpacing = 1, StretchColumnWidth = 2, StretchSpacingUniform = 3 }

    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        protected AbsSpinner(Context context) : base(context) { }
        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    /// <summary>A spinner shows its selected row; `select ID N` picks row N and raises ItemSelected.</summary>
    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string Prompt { get; set; }
        public void SetPromptId(int promptId) => Prompt = Context.Resources.GetString(promptId);
        public void SetSelection(int position, bool animate) => SetSelection(position);
        internal override bool FiresSelection => true;
        internal override void OnHostAdapterSet() => _firstLayout = true;
        bool _firstLayout;

        internal override void HostLayout()
        {
            base.HostLayout();
            var n = Count;
            if (SelectedItemPosition >= n) SetSelectedQuiet(n - 1);
            if (_firstLayout && n > 0)
            {
                _firstLayout = false;
                if (SelectedItemPosition < 0) SetSelectedQuiet(0);
                FireSelected();
            }
        }

        /// <summary>
        /// Each spinner row is built with GetDropDownView, whereas Android shows the selected item
        /// with GetView and uses GetDropDownView only for the open drop-down list.
        /// </summary>
        internal override View HostRow(IAdapter adapter, int position, View convert) => ((ISpinnerAdapter)adapter).GetDropDownView(position, convert, this);
        internal override void HostTapRow(int n) => SetSelection(n);
        internal override void OnHostInflated()
        {
            var entries = HostEntriesName;
            if (entries != null) Adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleSpinnerItem, HostResources.ArrayByName(entries));
        }
    }

    /// <summary>Typing runs the adapter's filter; the filtered rows are the drop-down; `row ID N` picks one.</summary>
    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context) { Init(); }
        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { Init(); }
        public AutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { Init(); }
        protected AutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Init(); }

        bool _blockFilter;

        void Init() { }

        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;
        public event EventHandler<AdapterView.ItemSelectedEventArgs> ItemSelected;
        public AdapterView.IOnItemClickListener OnItemClickListener { get; set; }
        public int Threshold { get; set; } = 2;
        public bool IsPopupShowing { get; private set; }
        public int DropDownHeight { get; set; }
        public int DropDownWidth { get; set; }
        public IListAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null && _obs != null) _adapter.UnregisterDataSetObserver(_obs);
                _adapter = value;
                if (value != null) value.RegisterDataSetObserver(_obs = new Obs(this));
            }
        }
        IListAdapter _adapter;
        internal readonly List<View> DropDownRows = new List<View>();
        DataSetObserver _obs;

        public void SetAdapter<T>(T adapter) where T : class, IListAdapter, IFilterable => Adapter = adapter;

        sealed class Obs : DataSetObserver
        {
            readonly AutoCompleteTextView _v;
            public Obs(AutoCompleteTextView v) { _v = v; }
            public override void OnChanged() => _v.HostDropDown();
            public override void OnInvalidated() => _v.HostDropDown();
        }

        void HostDropDown()
        {
            DropDownRows.Clear();
            if (!IsPopupShowing || Adapter == null) return;
            for (int i = 0; i < Adapter.Count; i++) DropDownRows.Add(Adapter.GetView(i, null, null));
        }

        public void ShowDropDown() { IsPopupShowing = true; HostDropDown(); }
        public void DismissDropDown() { IsPopupShowing = false; DropDownRows.Clear(); }
        /// <summary>
        /// Row 0 is taken whenever the drop-down has rows; Android completes with the highlighted
        /// row and does nothing when none is highlighted.
        /// </summary>
        public void PerformCompletion() { if (DropDownRows.Count > 0) HostPick(0); }
        public void SetText(string text, bool filter)
        {
            _blockFilter = !filter;
            try { Text = text; } finally { _blockFilter = false; }
        }
        public void ClearListSelection() { }
        public void SetDropDownBackgroundResource(int id) { }
        public void SetDropDownBackgroundDrawable(Android.Graphics.Drawables.Drawable d) { }

        internal override void OnHostTextSet()
        {
            base.OnHostTextSet();
            if (_blockFilter || Adapter == null || !(Adapter is IFilterable f)) return;
            if (Text.Length >= Threshold) { IsPopupShowing = true; f.Filter?.InvokeFilter(Text); }
            else DismissDropDown();
        }

        /// <summary>The driver's `row ID N`: picks row N of the drop-down.</summary>
        internal void HostPick(int n)
        {
            if (Adapter == null || n < 0 || n >= Adapter.Count) throw new ArgumentOutOfRangeException(nameof(n), "no drop-down row " + n);
            var item = Adapter.GetItem(n);
            var filter = (Adapter as IFilterable)?.Filter;
            SetText(filter != null ? filter.ConvertResultToString(item) : item?.ToString(), false);
            var view = n < DropDownRows.Count ? DropDownRows[n] : null;
            DismissDropDown();
            var id = Adapter.GetItemId(n);
            // The parent given to the listener is null here, whereas Android passes the
            // drop-down's list view.
            if (OnItemClickListener != null) OnItemClickListener.OnItemClick(null, view, n, id);
            else ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(null, view, n, id));
        }
    }

    /// <summary>
    /// Completion replaces the whole text, since no tokenizer is used, whereas Android's version
    /// replaces only the token being typed.
    /// </summary>
    public class MultiAutoCompleteTextView : AutoCompleteTextView
    {
        public MultiAutoCompleteTextView(Context context) : base(context) { }
        public MultiAutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
