// Stand-in for the Android host: dialogs. A shown dialog is listed on the driver's screen; the driver's
// `dialog positive|negative|neutral|item N` answers it and `back` cancels it.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        internal readonly FrameLayout HostContent;
        internal string HostTitle;
        bool _created;
        Window _window;
        IDialogInterfaceOnDismissListener _onDismiss;
        IDialogInterfaceOnCancelListener _onCancel;

        public Dialog(Context context) { Context = context; HostContent = new FrameLayout(context); }
        /// <summary>
        /// The theme id is ignored in this stub; on Android it sets the dialog's theme.
        /// </summary>
        public Dialog(Context context, int themeResId) : this(context) { }
        protected Dialog(Context context, bool cancelable, IDialogInterfaceOnCancelListener cancelListener) : this(context) { Cancelable = cancelable; _onCancel = cancelListener; }
        /// <summary>
        /// This stub leaves Context null and HostContent unset, while the Android binding wraps an
        /// existing Java dialog.
        /// </summary>
        protected Dialog(IntPtr javaReference, JniHandleOwnership transfer) { }

        public Context Context { get; }
        public Window Window => _window ?? (_window = new Window(this));
        public bool IsShowing { get; private set; }
        internal bool Cancelable = true;
        internal object HostOwner;
        public Activity OwnerActivity { get; set; }
        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);

        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;
        public event EventHandler ShowEvent;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnStop() { }
        public virtual void OnBackPressed() { if (Cancelable) Cancel(); }

        public virtual void SetContentView(int layoutResID) { HostContent.RemoveAllViews(); LayoutInflater.Inflate(layoutResID, HostContent, true); }
        public virtual void SetContentView(View view) { HostContent.RemoveAllViews(); if (view.Parent is ViewGroup p) p.RemoveView(view); HostContent.AddView(view); }
        public virtual void SetContentView(View view, ViewGroup.LayoutParams p) => SetContentView(view);
        public T FindViewById<T>(int id) where T : View => Android.Host.ViewCast.To<T>(FindViewById(id), id);
        public View FindViewById(int id) => HostContent.FindViewById(id);
        public virtual void SetTitle(string title) => HostTitle = title;
        public virtual void SetTitle(int titleId) => HostTitle = Context.GetString(titleId);
        public virtual void SetTitle(Java.Lang.ICharSequence title) => HostTitle = title?.ToString();
        public void SetCancelable(bool flag) => Cancelable = flag;
        /// <summary>
        /// Does nothing in this stub; on Android it sets whether a touch outside the window cancels
        /// the dialog.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { }
        public void SetOnDismissListener(IDialogInterfaceOnDismissListener l) => _onDismiss = l;
        public void SetOnCancelListener(IDialogInterfaceOnCancelListener l) => _onCancel = l;
        /// <summary>
        /// Always true in this stub; Android returns whether the requested feature is supported.
        /// </summary>
        public bool RequestWindowFeature(int featureId) => true;

        internal virtual void HostOnCreate() { }

        public virtual void Show()
        {
            if (IsShowing) return;
            if (!_created) { _created = true; HostOnCreate(); OnCreate(null); }
            IsShowing = true;
            Screen.Dialogs.Add(this);
            OnStart();
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            Screen.Dialogs.Remove(this);
            OnStop();
            UiThread.Run(() =>
            {
                _onDismiss?.OnDismiss(this);
                DismissEvent?.Invoke(this, EventArgs.Empty);
                if (HostOwner is HostFragment f) f.HostDialogDismissed();
            });
        }

        public virtual void Cancel()
        {
            _onCancel?.OnCancel(this);
            CancelEvent?.Invoke(this, EventArgs.Empty);
            if (HostOwner is HostFragment f) f.HostDialogCancelled();
            Dismiss();
        }

        /// <summary>
        /// Empty in this stub, so IsShowing stays true and the dialog stays listed on the screen;
        /// Android hides the window without dismissing it.
        /// </summary>
        public void Hide() { }

        /// <summary>The driver's `dialog ...` answer; alert dialogs override it.</summary>
        internal virtual void HostAnswer(string which, int item) => throw new InvalidOperationException("this dialog has no " + which + " button");
        internal virtual IEnumerable<string> HostDescribe() { yield break; }
    }

    /// <summary>An alert dialog: title, message, buttons, items and an optional custom view.</summary>
    public class AlertDialog : Dialog
    {
        internal string HostMessage;
        internal readonly Dictionary<int, (string text, EventHandler<DialogClickEventArgs> handler)> HostButtons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
        internal string[] HostItems;
        internal EventHandler<DialogClickEventArgs> HostItemHandler;
        internal int HostCheckedItem = -1;
        internal bool[] HostCheckedItems;
        internal EventHandler<DialogMultiChoiceClickEventArgs> HostMultiHandler;
        internal View HostView;
        readonly Dictionary<int, Button> _buttons = new Dictionary<int, Button>();

        public AlertDialog(Context context) : base(context) { }
        /// <summary>
        /// The theme id is ignored here, unlike Android.
        /// </summary>
        protected AlertDialog(Context context, int themeResId) : base(context) { }
        protected AlertDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public void SetMessage(string message) => HostMessage = message;
        public void SetMessage(Java.Lang.ICharSequence message) => HostMessage = message?.ToString();
        public void SetView(View view) => HostView = view;
        /// <summary>
        /// Ignored in this stub; Android shows the icon in the title.
        /// </summary>
        public void SetIcon(int resId) { }
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => HostButtons[whichButton] = (text, handler);
        /// <summary>
        /// Always null in this stub; Android returns the list that shows the items once the dialog
        /// is created.
        /// </summary>
        public ListView ListView => null;

        public Button GetButton(int whichButton)
        {
            if (!_buttons.TryGetValue(whichButton, out var b))
            {
                // Always builds a button, even before Show and with empty text for a button never
                // set; Android's getButton can return null before the dialog is created.
                b = new Button(Context) { Text = HostButtons.TryGetValue(whichButton, out var t) ? t.text : "" };
                b.DefaultClick = () => Press(whichButton);
                _buttons[whichButton] = b;
            }
            return b;
        }

        void Press(int which)
        {
            if (HostButtons.TryGetValue(which, out var t)) t.handler?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }

        internal override void HostOnCreate()
        {
            if (HostView != null) SetContentView(HostView);
        }

        internal override void HostAnswer(string which, int item)
        {
            int w;
            switch (which)
            {
                case "positive": w = DialogInterface.ButtonPositive; break;
                case "negative": w = DialogInterface.ButtonNegative; break;
                case "neutral": w = DialogInterface.ButtonNeutral; break;
                case "item":
                    if (HostItems == null || item < 0 || item >= HostItems.Length) throw new ArgumentOutOfRangeException(nameof(item), "no item " + item);
                    if (HostCheckedItems != null)
                    {
                        HostCheckedItems[item] = !HostCheckedItems[item];
                        HostMultiHandler?.Invoke(this, new DialogMultiChoiceClickEventArgs(item, HostCheckedItems[item]));
                        return;
                    }
                    if (HostCheckedItem >= -1 && HostItemHandler != null && _singleChoice) { HostCheckedItem = item; HostItemHandler(this, new DialogClickEventArgs(item)); return; }
                    HostItemHandler?.Invoke(this, new DialogClickEventArgs(item));
                    Dismiss();
                    return;
                default: throw new ArgumentException("dialog positive|negative|neutral|item N");
            }
            if (!HostButtons.ContainsKey(w) && !_buttons.ContainsKey(w)) throw new InvalidOperationException("the dialog has no " + which + " button");
            GetButton(w).PerformClick();
        }
        internal bool _singleChoice;

        internal override IEnumerable<string> HostDescribe()
        {
            if (HostMessage != null) yield return "message \"" + HostMessage + "\"";
            if (HostItems != null)
                for (int i = 0; i < HostItems.Length; i++)
                    yield return "item " + i + " \"" + HostItems[i] + "\"" + (HostCheckedItems != null ? (HostCheckedItems[i] ? " [x]" : " [ ]") : _singleChoice && HostCheckedItem == i ? " [x]" : "");
            foreach (var b in new[] { (DialogInterface.ButtonPositive, "positive"), (DialogInterface.ButtonNegative, "negative"), (DialogInterface.ButtonNeutral, "neutral") })
                if (HostButtons.TryGetValue(b.Item1, out var t)) yield return b.Item2 + " \"" + t.text + "\"";
        }

        public class Builder : AlertBuilder<Builder, AlertDialog>
        {
            public Builder(Context context) : base(context) { }
            public Builder(Context context, int themeResId) : base(context) { }
            protected override AlertDialog NewDialog(Context c) => new AlertDialog(c);
        }
    }

    public class DialogMultiChoiceClickEventArgs : EventArgs
    {
        public DialogMultiChoiceClickEventArgs(int which, bool isChecked) { Which = which; IsChecked = isChecked; }
        public int Which { get; }
        public bool IsChecked { get; }
    }

    /// <summary>The builder both AlertDialog flavours (Android.App and AppCompat) share.</summary>
    public abstract class AlertBuilder<TBuilder, TDialog> : Java.Lang.Object where TBuilder : AlertBuilder<TBuilder, TDialog> where TDialog : AlertDialog
    {
        readonly Context _context;
        string _title, _message;
        bool _cancelable = true;
        View _view;
        string[] _items;
        EventHandler<DialogClickEventArgs> _itemHandler;
        int _checked = -1;
        bool _single;
        bool[] _checkedItems;
        EventHandler<DialogMultiChoiceClickEventArgs> _multi;
        readonly Dictionary<int, (string, EventHandler<DialogClickEventArgs>)> _buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
        EventHandler _dismiss, _cancel;

        protected AlertBuilder(Context context) { _context = context; }
        protected abstract TDialog NewDialog(Context c);
        TBuilder This => (TBuilder)this;
        public Context Context => _context;

        static EventHandler<DialogClickEventArgs> H(IDialogInterfaceOnClickListener l) => l == null ? null : (EventHandler<DialogClickEventArgs>)((s, e) => l.OnClick((IDialogInterface)s, e.Which));
        string S(int id) => _context.GetString(id);

        public TBuilder SetTitle(string title) { _title = title; return This; }
        public TBuilder SetTitle(int titleId) { _title = S(titleId); return This; }
        public TBuilder SetTitle(Java.Lang.ICharSequence title) { _title = title?.ToString(); return This; }
        public TBuilder SetMessage(string message) { _message = message; return This; }
        public TBuilder SetMessage(int messageId) { _message = S(messageId); return This; }
        public TBuilder SetMessage(Java.Lang.ICharSequence message) { _message = message?.ToString(); return This; }
        /// <summary>
        /// Both SetIcon overloads only return the builder here; Android sets the title icon.
        /// </summary>
        public TBuilder SetIcon(int iconId) => This;
        public TBuilder SetIcon(Android.Graphics.Drawables.Drawable icon) => This;
        public TBuilder SetCancelable(bool cancelable) { _cancelable = cancelable; return This; }
        public TBuilder SetView(View view) { _view = view; return This; }
        public TBuilder SetView(int layoutResId) { _view = LayoutInflater.From(_context).Inflate(layoutResId, null); return This; }
        /// <summary>
        /// The custom title view is dropped in this stub; Android shows it in place of the title.
        /// </summary>
        public TBuilder SetCustomTitle(View view) => This;
        public TBuilder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons[DialogInterface.ButtonPositive] = (text, handler); return This; }
        public TBuilder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(S(textId), handler);
        public TBuilder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) => SetPositiveButton(text, H(listener));
        public TBuilder SetPositiveButton(Java.Lang.ICharSequence text, IDialogInterfaceOnClickListener listener) => SetPositiveButton(text?.ToString(), H(listener));
        public TBuilder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons[DialogInterface.ButtonNegative] = (text, handler); return This; }
        public TBuilder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(S(textId), handler);
        public TBuilder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) => SetNegativeButton(text, H(listener));
        public TBuilder SetNegativeButton(Java.Lang.ICharSequence text, IDialogInterfaceOnClickListener listener) => SetNegativeButton(text?.ToString(), H(listener));
        public TBuilder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons[DialogInterface.ButtonNeutral] = (text, handler); return This; }
        public TBuilder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNeutralButton(S(textId), handler);
        public TBuilder SetNeutralButton(string text, IDialogInterfaceOnClickListener listener) => SetNeutralButton(text, H(listener));
        public TBuilder SetNeutralButton(Java.Lang.ICharSequence text, IDialogInterfaceOnClickListener listener) => SetNeutralButton(text?.ToString(), H(listener));
        public TBuilder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { _items = items; _itemHandler = handler; return This; }
        public TBuilder SetItems(int itemsId, EventHandler<DialogClickEventArgs> handler) => SetItems(_context.Resources.GetStringArray(itemsId), handler);
        public TBuilder SetItems(string[] items, IDialogInterfaceOnClickListener listener) => SetItems(items, H(listener));
        public TBuilder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler) { _items = items; _checked = checkedItem; _single = true; _itemHandler = handler; return This; }
        public TBuilder SetSingleChoiceItems(int itemsId, int checkedItem, EventHandler<DialogClickEventArgs> handler) => SetSingleChoiceItems(_context.Resources.GetStringArray(itemsId), checkedItem, handler);
        public TBuilder SetMultiChoiceItems(string[] items, bool[] checkedItems, EventHandler<DialogMultiChoiceClickEventArgs> handler) { _items = items; _checkedItems = checkedItems ?? new bool[items.Length]; _multi = handler; return This; }
        /// <summary>
        /// A null listener is wrapped anyway and throws NullReferenceException when the event
        /// fires, as in the cancel setter below; Android accepts null.
        /// </summary>
        public TBuilder SetOnDismissListener(IDialogInterfaceOnDismissListener l) { _dismiss = (s, e) => l.OnDismiss((IDialogInterface)s); return This; }
        public TBuilder SetOnCancelListener(IDialogInterfaceOnCancelListener l) { _cancel = (s, e) => l.OnCancel((IDialogInterface)s); return This; }

        public TDialog Create()
        {
            var d = NewDialog(_context);
            d.HostTitle = _title;
            d.HostMessage = _message;
            d.Cancelable = _cancelable;
            d.HostView = _view;
            d.HostItems = _items;
            d.HostItemHandler = _itemHandler;
            d.HostCheckedItem = _checked;
            d._singleChoice = _single;
            d.HostCheckedItems = _checkedItems;
            d.HostMultiHandler = _multi;
            foreach (var kv in _buttons) d.HostButtons[kv.Key] = kv.Value;
            if (_dismiss != null) d.DismissEvent += _dismiss;
            if (_cancel != null) d.CancelEvent += _cancel;
            return d;
        }

        public TDialog Show()
        {
            var d = Create();
            d.Show();
            return d;
        }
    }

    public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { Cancelable = true; }
        /// <summary>
        /// The theme is ignored here, unlike Android.
        /// </summary>
        public ProgressDialog(Context context, int theme) : base(context) { }
        public int Progress { get; set; }
        public int Max { get; set; } = 100;
        public bool Indeterminate { get; set; }
        /// <summary>
        /// Ignored in this stub; on Android it picks a spinner or a horizontal bar.
        /// </summary>
        public void SetProgressStyle(ProgressDialogStyle style) { }
        public void IncrementProgressBy(int diff) => Progress += diff;
        public void SetIndeterminate(bool indeterminate) => Indeterminate = indeterminate;
        public static ProgressDialog Show(Context context, string title, string message) => Show(context, title, message, false, false);
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate) => Show(context, title, message, indeterminate, false);
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate, bool cancelable)
        {
            var d = new ProgressDialog(context) { HostTitle = title, HostMessage = message, Indeterminate = indeterminate, Cancelable = cancelable };
            d.Show();
            return d;
        }
        internal override IEnumerable<string> HostDescribe()
        {
            foreach (var s in base.HostDescribe()) yield return s;
            if (!Indeterminate) yield return "progress " + Progress + "/" + Max;
        }
    }
}
