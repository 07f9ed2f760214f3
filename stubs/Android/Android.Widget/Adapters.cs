// Stand-in for the Android host: adapters (BaseAdapter, ArrayAdapter) and Filter, as Android calls them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Database;
using Android.Host;
using Android.Runtime;
using Android.Views;
using Java.Lang;

namespace Android.Widget
{
    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        int GetItemViewType(int position);
        int ViewTypeCount { get; }
        bool HasStableIds { get; }
        bool IsEmpty { get; }
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public interface IListAdapter : IAdapter
    {
        bool AreAllItemsEnabled();
        bool IsEnabled(int position);
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public interface IFilterable : IJavaObject
    {
        Filter Filter { get; }
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        readonly List<DataSetObserver> _observers = new List<DataSetObserver>();

        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) { }

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public virtual int GetItemViewType(int position) => 0;
        public virtual int ViewTypeCount => 1;
        public virtual bool HasStableIds => false;
        public virtual bool IsEmpty => Count == 0;
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEnabled(int position) => true;
        /// <summary>
        /// A duplicate registration is ignored, and unregistering an unknown observer does nothing.
        /// Android throws IllegalStateException in both cases.
        /// </summary>
        public virtual void RegisterDataSetObserver(DataSetObserver observer) { if (!_observers.Contains(observer)) _observers.Add(observer); }
        public virtual void UnregisterDataSetObserver(DataSetObserver observer) => _observers.Remove(observer);
        public virtual void NotifyDataSetChanged() { foreach (var o in _observers.ToArray()) o.OnChanged(); }
        public virtual void NotifyDataSetInvalidated() { foreach (var o in _observers.ToArray()) o.OnInvalidated(); }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) { }
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.Wrap(this[position]);
    }

    public class ArrayAdapter : BaseAdapter, IFilterable
    {
        protected readonly Context HostContext;
        readonly int _resource;
        readonly int _textViewId;
        int _dropDownResource;
        internal List<object> Items;
        List<object> _original;
        Filter _filter;

        public ArrayAdapter(Context context, int textViewResourceId) : this(context, textViewResourceId, 0, new List<object>()) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId) : this(context, resource, textViewResourceId, new List<object>()) { }
        public ArrayAdapter(Context context, int textViewResourceId, System.Collections.IList objects) : this(context, textViewResourceId, 0, objects) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, System.Collections.IList objects)
        {
            HostContext = context;
            _resource = _dropDownResource = resource;
            _textViewId = textViewResourceId;
            // The items are copied into a new list, so later changes to the caller's list are
            // never seen. Android keeps the caller's list, so such changes show after
            // NotifyDataSetChanged.
            Items = objects.Cast<object>().ToList();
        }
        protected ArrayAdapter(IntPtr javaReference, JniHandleOwnership transfer) { }

        public Context Context => HostContext;
        public static ArrayAdapter CreateFromResource(Context context, int textArrayResId, int textViewResId) =>
            new ArrayAdapter(context, textViewResId, 0, context.Resources.GetStringArray(textArrayResId));
        public override int Count => Items.Count;
        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.Wrap(Items[position]);
        public override long GetItemId(int position) => position;
        public bool NotifyOnChange { get; set; } = true;
        public void SetDropDownViewResource(int resource) => _dropDownResource = resource;
        public void Add(Java.Lang.Object item) => Change(() => Items.Add(Java.Lang.Object.Unwrap(item)));
        public void AddAll(System.Collections.ICollection items) => Change(() => Items.AddRange(items.Cast<object>()));
        public void Clear() => Change(() => { Items.Clear(); _original = null; });
        public void Remove(Java.Lang.Object item) => Change(() => Items.Remove(Java.Lang.Object.Unwrap(item)));
        public void Insert(Java.Lang.Object item, int index) => Change(() => Items.Insert(index, Java.Lang.Object.Unwrap(item)));
        public int GetPosition(Java.Lang.Object item) => Items.IndexOf(Java.Lang.Object.Unwrap(item));
        /// <summary>
        /// NotifyOnChange stays false until it is set again. Android's ArrayAdapter sets it back to
        /// true after each NotifyDataSetChanged.
        /// </summary>
        internal void Change(Action a) { a(); if (NotifyOnChange) NotifyDataSetChanged(); }

        public override View GetView(int position, View convertView, ViewGroup parent) => Row(position, convertView, parent, _resource);
        public override View GetDropDownView(int position, View convertView, ViewGroup parent) => Row(position, convertView, parent, _dropDownResource);

        View Row(int position, View convertView, ViewGroup parent, int resource)
        {
            var view = convertView ?? LayoutInflater.From(HostContext).Inflate(resource, parent, false);
            var text = _textViewId == 0 ? view as TextView : view.FindViewById<TextView>(_textViewId);
            if (text == null) throw new IllegalStateException("ArrayAdapter requires the resource ID to be a TextView");
            var item = Items[position];
            text.Text = item is ICharSequence cs ? cs.ToString() : item?.ToString();
            return view;
        }

        public virtual Filter Filter => _filter ?? (_filter = new ArrayFilter(this));

        sealed class ArrayFilter : Filter
        {
            readonly ArrayAdapter _a;
            public ArrayFilter(ArrayAdapter a) { _a = a; }
            protected override FilterResults PerformFiltering(ICharSequence constraint)
            {
                var all = _a._original ?? (_a._original = _a.Items.ToList());
                var prefix = constraint?.ToString().ToLowerInvariant();
                var list = string.IsNullOrEmpty(prefix) ? all.ToList()
                    : all.Where(i => { var s = i?.ToString().ToLowerInvariant() ?? ""; return s.StartsWith(prefix) || s.Split(' ').Any(w => w.StartsWith(prefix)); }).ToList();
                return new FilterResults { Values = new Java.Lang.Object { Wrapped = list }, Count = list.Count };
            }
            protected override void PublishResults(ICharSequence constraint, FilterResults results)
            {
                _a.Items = ((List<object>)results.Values.Wrapped).ToList();
                if (results.Count > 0) _a.NotifyDataSetChanged(); else _a.NotifyDataSetInvalidated();
            }
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId) { }
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, 0, objects.ToList()) { }
        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : base(context, textViewResourceId, 0, objects.ToList()) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, textViewResourceId, objects.ToList()) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, T[] objects) : base(context, resource, textViewResourceId, objects.ToList()) { }
        protected ArrayAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public new T GetItem(int position) => (T)Items[position];
        public void Add(T item) => Change(() => Items.Add(item));
        public void AddAll(ICollection<T> items) => Change(() => Items.AddRange(items.Cast<object>()));
        public void Remove(T item) => Change(() => Items.Remove(item));
        public void Insert(T item, int index) => Change(() => Items.Insert(index, item));
        public int GetPosition(T item) => Items.IndexOf(item);
    }

    public class SimpleAdapter : BaseAdapter
    {
        readonly Context _c; readonly IList<IDictionary<string, object>> _data; readonly int _res; readonly string[] _from; readonly int[] _to;
        public SimpleAdapter(Context context, IList<IDictionary<string, object>> data, int resource, string[] from, int[] to) { _c = context; _data = data; _res = resource; _from = from; _to = to; }
        public override int Count => _data.Count;
        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.Wrap(_data[position]);
        public override long GetItemId(int position) => position;
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var v = convertView ?? LayoutInflater.From(_c).Inflate(_res, parent, false);
            for (int i = 0; i < _from.Length && i < _to.Length; i++)
                if (v.FindViewById(_to[i]) is TextView t && _data[position].TryGetValue(_from[i], out var val)) t.Text = val?.ToString();
            return v;
        }
    }

    /// <summary>Runs PerformFiltering off the UI thread and PublishResults on it, as Android's Filter does.</summary>
    public abstract class Filter : Java.Lang.Object
    {
        public interface IFilterListener : IJavaObject { void OnFilterComplete(int count); }

        public class FilterResults : Java.Lang.Object
        {
            public FilterResults() { }
            public Java.Lang.Object Values { get; set; }
            public int Count { get; set; }
        }

        readonly object _gate = new object();
        int _generation;

        protected Filter() { }
        protected Filter(IntPtr javaReference, JniHandleOwnership transfer) { }

        protected abstract FilterResults PerformFiltering(ICharSequence constraint);
        protected abstract void PublishResults(ICharSequence constraint, FilterResults results);
        public virtual ICharSequence ConvertResultToStringFormatted(Java.Lang.Object resultValue) => resultValue == null ? new Java.Lang.String("") : new Java.Lang.String(resultValue.ToString());
        public string ConvertResultToString(Java.Lang.Object resultValue) => ConvertResultToStringFormatted(resultValue)?.ToString();

        public void InvokeFilter(string constraint) => InvokeFilter(constraint == null ? null : new Java.Lang.String(constraint), null);
        public void InvokeFilter(ICharSequence constraint) => InvokeFilter(constraint, null);
        public void InvokeFilter(string constraint, IFilterListener listener) => InvokeFilter(constraint == null ? null : new Java.Lang.String(constraint), listener);
        public void InvokeFilter(ICharSequence constraint, IFilterListener listener)
        {
            int gen;
            lock (_gate) gen = ++_generation;
            UiThread.BeginWork();
            // Each call filters on its own pool task, so calls may overlap, whereas Android runs
            // them one at a time on a single worker thread. A result is published only if no newer
            // call has started; otherwise it is dropped and its listener is never told.
            Task.Run(() =>
            {
                FilterResults results = null;
                try { results = PerformFiltering(constraint); }
                catch (System.Exception e) { Android.Util.Log.Write("Filter", "An exception occured during performFiltering()! " + e); }
                UiThread.Post(() =>
                {
                    try
                    {
                        lock (_gate) if (gen != _generation) return;
                        PublishResults(constraint, results ?? new FilterResults());
                        listener?.OnFilterComplete(results?.Count ?? 0);
                    }
                    finally { UiThread.EndWork(); }
                });
            });
        }
    }
}

namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged() { }
        public virtual void OnInvalidated() { }
    }
}
