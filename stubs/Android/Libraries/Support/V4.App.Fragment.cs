// Stand-in for the Android host: Android.Support.V4.App fragments, dialog fragments and their manager.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V4.App
{
    public class Fragment : HostFragment
    {
        public Fragment() { }
        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) { }

        public FragmentActivity Activity => HostActivity as FragmentActivity;
        /// <summary>
        /// Each read makes a new wrapper around the same core, so two reads are not
        /// reference-equal, unlike Android, which returns one manager instance.
        /// </summary>
        public FragmentManager FragmentManager => HostManager == null ? null : new FragmentManager(HostManager);
        public FragmentManager ChildFragmentManager => new FragmentManager(ChildCore);
        public Fragment ParentFragment => HostParentFragment as Fragment;
        public Fragment TargetFragment => HostTarget as Fragment;
        public void SetTargetFragment(Fragment fragment, int requestCode) { HostTarget = fragment; TargetRequestCode = requestCode; }
        public FragmentActivity RequireActivity() => Activity ?? throw new Java.Lang.IllegalStateException("Fragment " + GetType().Name + " not attached to an activity.");
        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }
        internal override void HostActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, (int)resultCode, data);
        public static Fragment Instantiate(Context context, string fname) => (Fragment)Activator.CreateInstance(Type.GetType(fname, true));
    }

    public class DialogFragment : Fragment, IDialogInterfaceOnCancelListener, IDialogInterfaceOnDismissListener
    {
        public const int StyleNormal = 0;
        public const int StyleNoTitle = 1;
        public const int StyleNoFrame = 2;
        public const int StyleNoInput = 3;

        public DialogFragment() { HostShowsDialog = true; }
        protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) { HostShowsDialog = true; }

        public Dialog Dialog => HostDialog;
        public bool ShowsDialog { get => HostShowsDialog; set => HostShowsDialog = value; }
        bool _cancelable = true;
        public bool Cancelable { get => _cancelable; set { _cancelable = value; if (HostDialog != null) HostDialog.SetCancelable(value); } }
        public int Theme { get; private set; }
        /// <summary>
        /// Only the theme is kept here and the style argument is ignored, unlike Android, where
        /// StyleNoTitle, StyleNoFrame and StyleNoInput change the dialog's window.
        /// </summary>
        public void SetStyle(int style, int theme) => Theme = theme;

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);
        internal override Dialog HostCreateDialog(Bundle b)
        {
            var d = OnCreateDialog(b);
            d.SetCancelable(_cancelable);
            return d;
        }

        public virtual void Show(FragmentManager manager, string tag)
        {
            var t = manager.BeginTransaction();
            t.Add(this, tag);
            t.Commit();
        }
        public virtual int Show(FragmentTransaction transaction, string tag)
        {
            transaction.Add(this, tag);
            return transaction.Commit();
        }
        public void ShowNow(FragmentManager manager, string tag)
        {
            var t = manager.BeginTransaction();
            t.Add(this, tag);
            t.CommitNow();
        }

        public virtual void Dismiss()
        {
            if (HostManager == null) return;
            var t = new FragmentTransaction(HostManager);
            t.Remove(this);
            t.Commit();
        }
        public virtual void DismissAllowingStateLoss() => Dismiss();

        public virtual void OnCancel(IDialogInterface dialog) { }
        public virtual void OnDismiss(IDialogInterface dialog) { }
        internal override void HostDialogCancelled() => OnCancel(HostDialog);
        internal override void HostDialogDismissed()
        {
            OnDismiss(HostDialog);
            if (HostAdded) HostManager.RemoveFragment(this);
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly FragmentManagerCore Core;
        internal FragmentManager(FragmentManagerCore core) { Core = core; }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(Core);
        public bool ExecutePendingTransactions() => Core.ExecutePending();
        public Fragment FindFragmentById(int id) => Core.FindById(id) as Fragment;
        public Fragment FindFragmentByTag(string tag) => Core.FindByTag(tag) as Fragment;
        public void PopBackStack() => UiThread.Post(() => Core.PopBackStack());
        public bool PopBackStackImmediate() => Core.PopBackStack();
        public void PopBackStack(string name, int flags) => UiThread.Post(() => Core.PopBackStack(name, flags != 0));
        /// <summary>
        /// Always reports true in this stub, whereas Android returns whether anything was popped.
        /// </summary>
        public bool PopBackStackImmediate(string name, int flags) { Core.PopBackStack(name, flags != 0); return true; }
        public int BackStackEntryCount => Core.BackStack.Count;
        public IList<Fragment> Fragments => Core.Added.ConvertAll(f => f as Fragment);
        public bool IsDestroyed => Core.Activity.IsDestroyed;
        public const int PopBackStackInclusive = 1;
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly TransactionCore _t;
        internal FragmentTransaction(FragmentManagerCore m) { _t = new TransactionCore(m); }

        public FragmentTransaction Add(Fragment fragment, string tag) { _t.Add(OpKind.Add, fragment, 0, tag); return this; }
        public FragmentTransaction Add(int containerViewId, Fragment fragment) { _t.Add(OpKind.Add, fragment, containerViewId, null); return this; }
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) { _t.Add(OpKind.Add, fragment, containerViewId, tag); return this; }
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) { _t.Add(OpKind.Replace, fragment, containerViewId, null); return this; }
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) { _t.Add(OpKind.Replace, fragment, containerViewId, tag); return this; }
        public FragmentTransaction Remove(Fragment fragment) { _t.Add(OpKind.Remove, fragment, 0, null); return this; }
        public FragmentTransaction Hide(Fragment fragment) { _t.Add(OpKind.Hide, fragment, 0, null); return this; }
        public FragmentTransaction Show(Fragment fragment) { _t.Add(OpKind.Show, fragment, 0, null); return this; }
        public FragmentTransaction Attach(Fragment fragment) { _t.Add(OpKind.Attach, fragment, 0, null); return this; }
        public FragmentTransaction Detach(Fragment fragment) { _t.Add(OpKind.Detach, fragment, 0, null); return this; }
        public FragmentTransaction AddToBackStack(string name) { _t.AddToBackStack(name); return this; }
        /// <summary>
        /// Transitions and animations are accepted and ignored here, while Android plays them when
        /// the transaction runs.
        /// </summary>
        public FragmentTransaction SetTransition(int transit) => this;
        public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;
        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;
        /// <summary>
        /// A no-op in this stub; in Android it makes a later AddToBackStack on this transaction
        /// throw IllegalStateException.
        /// </summary>
        public FragmentTransaction DisallowAddToBackStack() => this;
        public FragmentTransaction SetReorderingAllowed(bool allowed) => this;
        public int Commit() => _t.Commit();
        public int CommitAllowingStateLoss() => _t.Commit();
        public void CommitNow() => _t.CommitNow();
        public void CommitNowAllowingStateLoss() => _t.CommitNow();
        public const int TransitFragmentOpen = 4097;
        public const int TransitFragmentClose = 8194;
        public const int TransitFragmentFade = 4099;
    }
}
