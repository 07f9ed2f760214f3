// Stand-in for the Android host: Android.Views.View, the node of the view tree the host keeps.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, Center = 17, CenterHorizontal = 1, CenterVertical = 16,
        Start = 8388611, End = 8388613, FillHorizontal = 7, FillVertical = 112, Fill = 119,
    }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4 }

    public enum Keycode { Back = 4, Enter = 66, Del = 67, Menu = 82, Search = 84 }

    public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4, ViewStart = 5, ViewEnd = 6 }

    public enum LayoutDirection { Ltr = 0, Rtl = 1, Inherit = 2, Locale = 3 }

    public enum WindowManagerFlags { Fullscreen = 1024, KeepScreenOn = 128, TranslucentStatus = 67108864, Secure = 8192, DrawsSystemBarBackgrounds = unchecked((int)0x80000000) }

    public enum WindowFeatures { NoTitle = 1, ActionBar = 8, IndeterminateProgress = 5, CustomTitle = 7 }

    public enum SoftInput { StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48 }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions action) { Action = action; }
        public MotionEventActions Action { get; }
        public MotionEventActions ActionMasked => Action;
        /// <summary>
        /// Every coordinate is 0 here, while Android reports where the touch happened.
        /// </summary>
        public float GetX() => 0;
        public float GetY() => 0;
        public float RawX => 0;
        public float RawY => 0;
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public enum KeyEventActions { Down = 0, Up = 1 }

    public class View : Java.Lang.Object
    {
        public interface IOnClickListener : IJavaObject { void OnClick(View v); }
        public interface IOnLongClickListener : IJavaObject { bool OnLongClick(View v); }
        public interface IOnTouchListener : IJavaObject { bool OnTouch(View v, MotionEvent e); }
        public interface IOnFocusChangeListener : IJavaObject { void OnFocusChange(View v, bool hasFocus); }
        public interface IOnKeyListener : IJavaObject { bool OnKey(View v, Keycode keyCode, KeyEvent e); }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }
        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }
        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }
        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
            public bool Handled { get; set; }
            public Keycode KeyCode { get; }
            public KeyEvent Event { get; }
        }

        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { if (attrs is LayoutAttributes a) ApplyLayoutAttributes(a); }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs) { }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) { }

        public Context Context { get; internal set; }
        public virtual int Id { get; set; } = -1;
        internal bool AttributesApplied;
        internal string HostEntriesName;
        /// <summary>Called when the inflater has built the view and its children.</summary>
        internal virtual void OnHostInflated() { }
        internal string LayoutName;

        ViewStates _visibility;
        public virtual ViewStates Visibility { get => _visibility; set => _visibility = value; }
        public virtual bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public bool LongClickable { get; set; }
        public bool Focusable { get; set; } = true;
        public bool FocusableInTouchMode { get; set; } = true;
        public bool Selected { get; set; }
        public bool Activated { get; set; }
        public bool IsFocused { get; private set; }
        public bool HasFocus => IsFocused;
        public bool IsShown { get { for (var v = this; v != null; v = v.Parent as View) if (v.Visibility != ViewStates.Visible) return false; return true; } }
        public float Alpha { get; set; } = 1;
        public float Rotation { get; set; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public float Elevation { get; set; }
        public virtual LayoutDirection LayoutDirection { get; set; }
        public TextAlignment TextAlignment { get; set; }
        /// <summary>
        /// Size comes only from a positive layout parameter, so MatchParent and WrapContent give 0,
        /// whereas Android reports the size found by layout.
        /// </summary>
        public int Width => LayoutParameters?.Width > 0 ? LayoutParameters.Width : 0;
        public int Height => LayoutParameters?.Height > 0 ? LayoutParameters.Height : 0;
        public int MeasuredWidth => Width;
        public int MeasuredHeight => Height;
        /// <summary>
        /// Position is fixed at the origin, unlike Android, where Left and Top come from layout
        /// within the parent.
        /// </summary>
        public int Left => 0;
        public int Top => 0;
        public int Right => Width;
        public int Bottom => Height;
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public int ScrollX => 0;
        public int ScrollY => 0;
        public bool SoundEffectsEnabled { get; set; } = true;
        public string ContentDescription { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public IViewParent Parent { get; internal set; }
        public View RootView { get { var v = this; while (v.Parent is View p) v = p; return v; } }
        public Android.Content.Res.Resources Resources => Context?.Resources;
        public Android.OS.Handler Handler => new Android.OS.Handler();

        Java.Lang.Object _tag;
        readonly Dictionary<int, Java.Lang.Object> _keyedTags = new Dictionary<int, Java.Lang.Object>();
        public Java.Lang.Object Tag { get => _tag; set => _tag = value; }
        public Java.Lang.Object GetTag(int key) => _keyedTags.TryGetValue(key, out var t) ? t : null;
        public void SetTag(int key, Java.Lang.Object tag) => _keyedTags[key] = tag;

        // Appearance is recorded, not drawn.
        public Drawable Background { get; set; }
        internal int BackgroundColor;
        internal int BackgroundResource;
        public virtual void SetBackgroundColor(Color color) { BackgroundColor = color.ToArgb(); Background = new ColorDrawable(color); }
        public void SetBackgroundResource(int resid) { BackgroundResource = resid; Background = new Drawable { ResourceId = resid }; }
        public void SetBackgroundDrawable(Drawable d) => Background = d;
        public void SetBackground(Drawable d) => Background = d;
        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        public void SetPaddingRelative(int start, int top, int end, int bottom) => SetPadding(start, top, end, bottom);
        /// <summary>
        /// From here to ScrollBy the calls record nothing and GetX and GetY return 0, while Android
        /// moves, measures, redraws, animates or scrolls the view.
        /// </summary>
        public void SetMinimumHeight(int h) { }
        public void SetMinimumWidth(int w) { }
        public void SetLayerType(LayerType type, Paint paint) { }
        public void SetX(float x) { }
        public void SetY(float y) { }
        public float GetX() => 0;
        public float GetY() => 0;
        public void Invalidate() { }
        public void PostInvalidate() { }
        public void RequestLayout() { }
        public void ForceLayout() { }
        public void Measure(int w, int h) { }
        public void BringToFront() { }
        public void RefreshDrawableState() { }
        public void SetWillNotDraw(bool b) { }
        public void StartAnimation(Android.Views.Animations.Animation animation) { }
        public void ClearAnimation() { }
        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);
        public void GetLocationOnScreen(int[] location) { }
        public void GetLocationInWindow(int[] location) { }
        public void ScrollTo(int x, int y) { }
        public void ScrollBy(int x, int y) { }
        public void SetOnScrollChangeListener(Java.Lang.Object l) { }
        /// <summary>
        /// Android's default OnTouchEvent consumes events on a clickable view and clicks it on
        /// release, but here it always returns false.
        /// </summary>
        public virtual bool OnTouchEvent(MotionEvent e) => false;
        public virtual bool OnInterceptTouchEvent(MotionEvent e) => false;
        protected virtual void OnDraw(Android.Graphics.Canvas canvas) { }
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) { }
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        protected virtual void OnAttachedToWindow() { }
        protected virtual void OnDetachedFromWindow() { }
        protected virtual void OnFinishInflate() { }
        public bool PerformHapticFeedback(FeedbackConstants c) => true;

        /// <summary>
        /// Focus is always granted, even to a view that is not focusable or not shown, and no other
        /// view loses it, unlike Android, where a view can refuse focus and focus moves away from
        /// the previous view.
        /// </summary>
        public virtual bool RequestFocus() { IsFocused = true; FocusChange?.Invoke(this, new FocusChangeEventArgs(true)); return true; }
        public virtual void ClearFocus() { if (IsFocused) { IsFocused = false; FocusChange?.Invoke(this, new FocusChangeEventArgs(false)); } }
        public View FindFocus() => IsFocused ? this : null;
        public IBinder WindowToken => new IBinder();
        public class IBinder : Java.Lang.Object { }

        // Events and listeners, raised by the driver's commands.
        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<KeyEventArgs> KeyPress;
        IOnClickListener _onClick;
        IOnLongClickListener _onLongClick;
        IOnTouchListener _onTouch;
        public void SetOnClickListener(IOnClickListener l) { _onClick = l; Clickable = true; }
        public void SetOnLongClickListener(IOnLongClickListener l) { _onLongClick = l; LongClickable = true; }
        public void SetOnTouchListener(IOnTouchListener l) => _onTouch = l;
        /// <summary>
        /// Each call adds a handler and any earlier listener keeps being called, whereas Android
        /// replaces the listener, and the same holds for SetOnKeyListener.
        /// </summary>
        public void SetOnFocusChangeListener(IOnFocusChangeListener l) => FocusChange += (s, e) => l.OnFocusChange(this, e.HasFocus);
        public void SetOnKeyListener(IOnKeyListener l) => KeyPress += (s, e) => e.Handled = l.OnKey(this, e.KeyCode, e.Event);
        public View.IOnFocusChangeListener OnFocusChangeListener { get; set; }

        /// <summary>What a click does when the app set no listener (a check box toggles, a dialog button answers).</summary>
        internal Action DefaultClick;
        internal bool HasClickHandler => Click != null || _onClick != null;

        /// <summary>
        /// Unlike Android's performClick, this first feeds a touch listener or the Touch handlers a
        /// Down and an Up event, and a consumed Down can stop the click.
        /// </summary>
        public virtual bool PerformClick()
        {
            if (_onTouch != null)
            {
                if (_onTouch.OnTouch(this, new MotionEvent(MotionEventActions.Down))) return true;
                _onTouch.OnTouch(this, new MotionEvent(MotionEventActions.Up));
            }
            else if (Touch != null)
            {
                var down = new TouchEventArgs(true, new MotionEvent(MotionEventActions.Down));
                Touch(this, down);
                var up = new TouchEventArgs(true, new MotionEvent(MotionEventActions.Up));
                Touch(this, up);
                if (down.Handled && Click == null && _onClick == null) return true;
            }
            OnHostClick();
            if (_onClick != null) _onClick.OnClick(this);
            else if (Click != null) Click(this, EventArgs.Empty);
            else if (DefaultClick != null) DefaultClick();
            else return false;
            return true;
        }

        /// <summary>Work the view does itself on a click (a check box toggling) before listeners run.</summary>
        internal virtual void OnHostClick() { }

        public virtual bool PerformLongClick()
        {
            if (_onLongClick != null) return _onLongClick.OnLongClick(this);
            if (LongClick != null) { var e = new LongClickEventArgs(true); LongClick(this, e); return e.Handled; }
            return false;
        }

        /// <summary>
        /// When no touch listener consumes the event, Android falls back to OnTouchEvent, but here
        /// the result depends only on the listener and the Touch handlers.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (_onTouch != null && _onTouch.OnTouch(this, e)) return true;
            if (Touch == null) return false;
            var args = new TouchEventArgs(true, e);
            Touch(this, args);
            return args.Handled;
        }

        public bool Post(Action action) { UiThread.Post(action, 0, this); return true; }
        public bool Post(Java.Lang.IRunnable action) { UiThread.Post(action.Run, 0, this); return true; }
        public bool PostDelayed(Action action, long delayMillis) { UiThread.Post(action, delayMillis, this); return true; }
        public bool PostDelayed(Java.Lang.IRunnable action, long delayMillis) { UiThread.Post(action.Run, delayMillis, this); return true; }
        public bool RemoveCallbacks(Action action) { UiThread.RemoveAction(action); return true; }

        public T FindViewById<T>(int id) where T : View => Android.Host.ViewCast.To<T>(FindViewById(id), id);
        public View FindViewById(int id) => id == -1 ? null : FindViewTraversal(id);
        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;
        public T FindViewWithTag<T>(Java.Lang.Object tag) where T : View => FindViewWithTag(tag) as T;
        public View FindViewWithTag(Java.Lang.Object tag) => FindTagTraversal(tag);
        internal virtual View FindTagTraversal(Java.Lang.Object tag) => Tag != null && Tag.Equals(tag) ? this : null;

        /// <summary>Applies the attributes of a layout element that every view has.</summary>
        internal virtual void ApplyLayoutAttributes(LayoutAttributes a)
        {
            if (AttributesApplied) return;
            AttributesApplied = true;
            var id = a.Get("id");
            if (id != null) Id = HostResources.RefValue(id);
            var vis = a.Get("visibility");
            if (vis == "gone") Visibility = ViewStates.Gone; else if (vis == "invisible") Visibility = ViewStates.Invisible;
            if (a.Get("enabled") == "false") Enabled = false;
            if (a.Get("clickable") == "true") Clickable = true;
            var tag = a.Get("tag");
            if (tag != null) Tag = HostResources.Value(tag);
            var bg = a.Get("background");
            if (bg != null && bg.StartsWith("@")) BackgroundResource = HostResources.RefValue(bg);
            var entries = a.Get("entries");
            if (entries != null) HostEntriesName = HostResources.Ref(entries).name;
        }

        public override string ToString() => GetType().FullName + "{" + (HostResources.Name("Id", Id) ?? Id.ToString()) + "}";
    }

    public enum LayerType { None = 0, Software = 1, Hardware = 2 }
    public enum FeedbackConstants { LongPress = 0, VirtualKey = 1, KeyboardTap = 3 }

    public class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View _view;
        internal ViewPropertyAnimator(View view) { _view = view; }
        public ViewPropertyAnimator Alpha(float v) { _view.Alpha = v; return this; }
        public ViewPropertyAnimator TranslationX(float v) { _view.TranslationX = v; return this; }
        public ViewPropertyAnimator TranslationY(float v) { _view.TranslationY = v; return this; }
        public ViewPropertyAnimator Rotation(float v) { _view.Rotation = v; return this; }
        public ViewPropertyAnimator ScaleX(float v) { _view.ScaleX = v; return this; }
        public ViewPropertyAnimator ScaleY(float v) { _view.ScaleY = v; return this; }
        /// <summary>
        /// Duration and delay are ignored because the property methods above set their values at
        /// once instead of animating them over time as Android does, and Start does nothing.
        /// </summary>
        public ViewPropertyAnimator SetDuration(long ms) => this;
        public ViewPropertyAnimator SetStartDelay(long ms) => this;
        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable r) { _view.Post(r.Run); return this; }
        public void Start() { }
    }

    public interface IViewParent : IJavaObject { IViewParent Parent { get; } }

    public interface IMenuItemOnMenuItemClickListener : IJavaObject { bool OnMenuItemClick(IMenuItem item); }
}
