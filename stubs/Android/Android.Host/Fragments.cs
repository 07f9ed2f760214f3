// Stand-in for the Android host: what both fragment flavours (Android.App and the support library) share,
// and the fragment manager that runs their transactions.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Host
{
    /// <summary>The fragment's part common to Android.App.Fragment and Android.Support.V4.App.Fragment.</summary>
    public abstract class HostFragment : Java.Lang.Object
    {
        internal Activity HostActivity;
        internal FragmentManagerCore HostManager;
        internal FragmentManagerCore HostChildren;
        internal HostFragment HostParentFragment;
        internal HostFragment HostTarget;
        internal int HostContainerId;
        internal bool HostAdded, HostHidden, HostResumed, HostCreated;
        internal Dialog HostDialog;
        internal bool HostShowsDialog;
        internal bool HostHasMenu;
        Bundle _arguments;

        protected HostFragment() { }
        protected HostFragment(IntPtr javaReference, JniHandleOwnership transfer) { }

        public Bundle Arguments
        {
            get => _arguments;
            set { if (HostAdded) throw new Java.Lang.IllegalStateException("Fragment already active"); _arguments = value; }
        }
        public string Tag { get; internal set; }
        public int Id => HostContainerId;
        public View View { get; internal set; }
        public Context Context => HostActivity;
        public bool IsAdded => HostAdded;
        public bool IsVisible => HostAdded && !HostHidden && View != null && View.Visibility == ViewStates.Visible;
        public bool IsHidden => HostHidden;
        public bool IsResumed => HostResumed;
        public bool IsDetached => false;
        public bool IsRemoving { get; internal set; }
        public bool IsInLayout => false;
        public bool RetainInstance { get; set; }
        public virtual bool UserVisibleHint { get; set; } = true;
        public int TargetRequestCode { get; internal set; }
        public Android.Content.Res.Resources Resources => HostActivity?.Resources ?? throw new Java.Lang.IllegalStateException("Fragment " + GetType().Name + " not attached to a context.");
        public LayoutInflater LayoutInflater => LayoutInflater.From(HostActivity);
        public string GetString(int resId) => Resources.GetString(resId);
        public Context RequireContext() => HostActivity ?? throw new Java.Lang.IllegalStateException("Fragment " + GetType().Name + " not attached to a context.");
        public void SetHasOptionsMenu(bool hasMenu) { HostHasMenu = hasMenu; HostActivity?.InvalidateOptionsMenu(); }
        public void SetMenuVisibility(bool visible) { }

        public virtual void OnAttach(Context context) { }
        public virtual void OnAttach(Activity activity) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnViewStateRestored(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnHiddenChanged(bool hidden) { }
        public virtual void SetUserVisibleHint(bool isVisibleToUser) => UserVisibleHint = isVisibleToUser;
        public virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults) { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual void OnPrepareOptionsMenu(IMenu menu) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual bool OnContextItemSelected(IMenuItem item) => false;

        public void StartActivity(Intent intent) => HostActivity.StartActivity(intent);
        public void StartActivity(Type type) => HostActivity.StartActivity(type);
        public void StartActivityForResult(Intent intent, int requestCode) => ActivityManager.Start(intent, HostActivity, requestCode, null, this);
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var results = new Android.Content.PM.Permission[permissions.Length];
            UiThread.Post(() => OnRequestPermissionsResult(requestCode, permissions, results));
        }

        // Dialog fragments: the host shows their dialog (see HostDialogFragment in the flavours).
        internal virtual Dialog HostCreateDialog(Bundle b) => null;
        internal virtual void HostDialogDismissed() { }
        internal virtual void HostDialogCancelled() { }

        // Lifecycle driven by the manager.
        internal void HostAttach(Activity activity, FragmentManagerCore manager, int containerId, string tag)
        {
            HostActivity = activity;
            HostManager = manager;
            HostContainerId = containerId;
            if (tag != null) Tag = tag;
            HostAdded = true;
            IsRemoving = false;
            OnAttach((Context)activity);
            OnAttach(activity);
            if (!HostCreated) { HostCreated = true; OnCreate(null); }
        }

        internal FragmentManagerCore ChildCore => HostChildren ?? (HostChildren = new FragmentManagerCore(HostActivity, this));
    }

    /// <summary>Runs fragment transactions for an activity (or, for child fragments, a fragment).</summary>
    public sealed class FragmentManagerCore
    {
        internal readonly Activity Activity;
        internal readonly HostFragment ParentFragment;
        internal readonly List<HostFragment> Added = new List<HostFragment>();
        readonly List<TransactionCore> _pending = new List<TransactionCore>();
        internal readonly List<TransactionCore> BackStack = new List<TransactionCore>();
        bool _posted;

        internal FragmentManagerCore(Activity activity, HostFragment parent) { Activity = activity; ParentFragment = parent; }

        internal void Enqueue(TransactionCore t)
        {
            lock (_pending) _pending.Add(t);
            if (_posted) return;
            _posted = true;
            UiThread.Post(() => { _posted = false; ExecutePending(); });
        }

        public bool ExecutePending()
        {
            bool any = false;
            while (true)
            {
                TransactionCore t;
                lock (_pending) { if (_pending.Count == 0) break; t = _pending[0]; _pending.RemoveAt(0); }
                Run(t, false);
                any = true;
            }
            return any;
        }

        internal void Run(TransactionCore t, bool reverse)
        {
            var ops = reverse ? Enumerable.Reverse(t.Ops).ToList() : t.Ops;
            foreach (var op in ops)
            {
                switch (reverse ? Reverse(op.Kind) : op.Kind)
                {
                    case OpKind.Add: AddFragment(op.Fragment, op.ContainerId, op.Tag); break;
                    case OpKind.Replace:
                        if (reverse) { RemoveFragment(op.Fragment); foreach (var old in op.Removed) AddFragment(old, op.ContainerId, old.Tag); }
                        else
                        {
                            op.Removed = Added.Where(f => f.HostContainerId == op.ContainerId && f != op.Fragment).ToList();
                            foreach (var old in op.Removed) RemoveFragment(old);
                            AddFragment(op.Fragment, op.ContainerId, op.Tag);
                        }
                        break;
                    case OpKind.Remove: RemoveFragment(op.Fragment); break;
                    case OpKind.Hide: SetHidden(op.Fragment, true); break;
                    case OpKind.Show: SetHidden(op.Fragment, false); break;
                    case OpKind.Detach: RemoveFragment(op.Fragment); break;
                    case OpKind.Attach: AddFragment(op.Fragment, op.Fragment.HostContainerId, op.Fragment.Tag); break;
                }
            }
            if (!reverse && t.BackStackName != null) BackStack.Add(t);
        }

        static OpKind Reverse(OpKind k)
        {
            switch (k)
            {
                case OpKind.Add: return OpKind.Remove;
                case OpKind.Remove: return OpKind.Add;
                case OpKind.Hide: return OpKind.Show;
                case OpKind.Show: return OpKind.Hide;
                case OpKind.Attach: return OpKind.Detach;
                case OpKind.Detach: return OpKind.Attach;
                default: return k;
            }
        }

        ViewGroup Container(int id)
        {
            if (id == 0) return null;
            var root = ParentFragment != null ? ParentFragment.View : Activity.HostDecor;
            var v = root?.FindViewById(id) as ViewGroup;
            if (v == null) throw new Java.Lang.IllegalArgumentException("No view found for id 0x" + id.ToString("x") + " (" + (HostResources.Name("Id", id) ?? "unknown") + ") for fragment " + GetType().Name);
            return v;
        }

        internal void AddFragment(HostFragment f, int containerId, string tag)
        {
            if (Added.Contains(f)) throw new Java.Lang.IllegalStateException("Fragment already added: " + f.GetType().Name);
            Added.Add(f);
            f.HostAttach(Activity, this, containerId, tag);
            var container = Container(containerId);
            if (f.HostShowsDialog)
            {
                f.HostDialog = f.HostCreateDialog(null);
                var v = f.OnCreateView(f.LayoutInflater, null, null);
                f.View = v;
                if (v != null) { f.HostDialog.SetContentView(v); f.OnViewCreated(v, null); }
                f.OnActivityCreated(null);
                f.HostChildren?.ExecutePending();
                f.HostDialog.HostOwner = f;
                f.HostDialog.Show();
            }
            else
            {
                var v = f.OnCreateView(LayoutInflater.From(Activity), container, null);
                f.View = v;
                if (v != null)
                {
                    if (container != null && v.Parent == null) container.AddView(v);
                    f.OnViewCreated(v, null);
                }
                f.OnActivityCreated(null);
                f.HostChildren?.ExecutePending();
            }
            if (Activity.HostState >= HostLifecycle.Started && Activity.HostState != HostLifecycle.Destroyed) { f.OnStart(); f.HostChildren?.DispatchStart(); }
            if (Activity.HostState == HostLifecycle.Resumed) { f.OnResume(); f.HostResumed = true; f.HostChildren?.DispatchResume(); }
            if (f.HostHasMenu) Activity.InvalidateOptionsMenu();
        }

        internal void RemoveFragment(HostFragment f)
        {
            if (!Added.Remove(f)) return;
            f.IsRemoving = true;
            if (f.HostResumed) { f.HostChildren?.DispatchPause(); f.OnPause(); f.HostResumed = false; }
            f.HostChildren?.DispatchStop();
            f.OnStop();
            if (f.HostDialog != null && f.HostDialog.IsShowing) { f.HostDialog.HostOwner = null; f.HostDialog.Dismiss(); }
            f.OnDestroyView();
            if (f.View?.Parent is ViewGroup g) g.RemoveView(f.View);
            f.View = null;
            f.HostChildren?.DispatchDestroy();
            f.OnDestroy();
            f.HostCreated = false;
            f.OnDetach();
            f.HostAdded = false;
            if (f.HostHasMenu) Activity.InvalidateOptionsMenu();
        }

        void SetHidden(HostFragment f, bool hidden)
        {
            f.HostHidden = hidden;
            if (f.View != null) f.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
            f.OnHiddenChanged(hidden);
        }

        internal HostFragment FindById(int id)
        {
            for (int i = Added.Count - 1; i >= 0; i--) if (Added[i].HostContainerId == id) return Added[i];
            return null;
        }

        internal HostFragment FindByTag(string tag)
        {
            for (int i = Added.Count - 1; i >= 0; i--) if (Added[i].Tag == tag) return Added[i];
            return null;
        }

        public bool PopBackStack()
        {
            ExecutePending();
            if (BackStack.Count == 0) return false;
            var t = BackStack[BackStack.Count - 1];
            BackStack.RemoveAt(BackStack.Count - 1);
            Run(t, true);
            return true;
        }

        internal void PopBackStack(string name, bool inclusive)
        {
            ExecutePending();
            var i = name == null ? -1 : BackStack.FindLastIndex(t => t.BackStackName == name);
            if (name != null && i < 0) return;
            var stop = name == null ? (inclusive ? 0 : BackStack.Count - 1) : (inclusive ? i : i + 1);
            while (BackStack.Count > stop) PopBackStack();
        }

        internal void DispatchStart() { foreach (var f in Added.ToArray()) { f.OnStart(); f.HostChildren?.DispatchStart(); } }
        internal void DispatchResume() { foreach (var f in Added.ToArray()) if (!f.HostResumed) { f.OnResume(); f.HostResumed = true; f.HostChildren?.DispatchResume(); } }
        internal void DispatchPause() { foreach (var f in Added.ToArray()) if (f.HostResumed) { f.HostChildren?.DispatchPause(); f.OnPause(); f.HostResumed = false; } }
        internal void DispatchStop() { foreach (var f in Added.ToArray()) { f.HostChildren?.DispatchStop(); f.OnStop(); } }
        internal void DispatchDestroy() { foreach (var f in Added.ToArray()) { f.HostChildren?.DispatchDestroy(); f.OnDestroyView(); f.OnDestroy(); f.OnDetach(); } Added.Clear(); }

        internal void DispatchCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            foreach (var f in Added.ToArray()) if (f.HostHasMenu && !f.HostHidden) { f.OnCreateOptionsMenu(menu, inflater); f.OnPrepareOptionsMenu(menu); }
        }

        internal bool DispatchOptionsItemSelected(IMenuItem item)
        {
            foreach (var f in Added.ToArray()) if (f.HostHasMenu && !f.HostHidden && f.OnOptionsItemSelected(item)) return true;
            return false;
        }

        internal void DispatchActivityResult(HostFragment f, int requestCode, Result resultCode, Intent data) => f.OnActivityResult(requestCode, resultCode, data);
    }

    internal enum OpKind { Add, Replace, Remove, Hide, Show, Attach, Detach }

    internal sealed class Op
    {
        public OpKind Kind;
        public HostFragment Fragment;
        public int ContainerId;
        public string Tag;
        public List<HostFragment> Removed = new List<HostFragment>();
    }

    /// <summary>A fragment transaction's operations, committed to the manager's queue.</summary>
    public sealed class TransactionCore
    {
        readonly FragmentManagerCore _m;
        internal readonly List<Op> Ops = new List<Op>();
        internal string BackStackName;
        bool _committed;
        internal TransactionCore(FragmentManagerCore m) { _m = m; }
        internal void Add(OpKind kind, HostFragment f, int containerId, string tag) => Ops.Add(new Op { Kind = kind, Fragment = f, ContainerId = containerId, Tag = tag });
        internal void AddToBackStack(string name) => BackStackName = name ?? "";
        internal int Commit()
        {
            if (_committed) throw new Java.Lang.IllegalStateException("commit already called");
            _committed = true;
            _m.Enqueue(this);
            return _m.BackStack.Count;
        }
        internal void CommitNow()
        {
            _committed = true;
            _m.Run(this, false);
        }
    }

    /// <summary>Builds a fragment named by a layout's &lt;fragment&gt; element and adds its view in place.</summary>
    internal static class FragmentHosting
    {
        internal static View InflateFragment(Context context, LayoutAttributes attrs, ViewGroup parent)
        {
            var name = attrs.Get("name") ?? attrs.Get("class");
            Type type = null;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                type = types.FirstOrDefault(t => typeof(HostFragment).IsAssignableFrom(t) && string.Equals(t.FullName?.Replace('+', '.'), name, StringComparison.OrdinalIgnoreCase));
                if (type != null) break;
            }
            if (type == null) throw new InflateException("Binary XML file: Error inflating class fragment " + name);
            var activity = context as Activity ?? throw new InflateException("<fragment> needs an activity");
            var f = (HostFragment)Activator.CreateInstance(type);
            var id = attrs.Get("id");
            var frame = new Android.Widget.FrameLayout(context) { Id = id != null ? HostResources.RefValue(id) : -1 };
            var m = activity.FragmentCore;
            f.Tag = attrs.Get("tag");
            m.Added.Add(f);
            f.HostAttach(activity, m, frame.Id, f.Tag);
            var v = f.OnCreateView(LayoutInflater.From(activity), frame, null);
            f.View = v;
            if (v != null) { frame.AddView(v); f.OnViewCreated(v, null); }
            if (activity.HostState >= HostLifecycle.Created) UiThread.Post(() => f.OnActivityCreated(null));
            if (activity.HostState == HostLifecycle.Resumed) UiThread.Post(() => { f.OnStart(); f.OnResume(); f.HostResumed = true; });
            return frame;
        }
    }
}
