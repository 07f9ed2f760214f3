// Stand-in for the Android host: Android.Widget layouts, ImageView, ProgressBar and other plain widgets.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class LinearLayout : ViewGroup
    {
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; }
        }

        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Orientation Orientation { get; set; }
        internal override ViewGroup.LayoutParams HostNewLayoutParams(int width, int height) => new LayoutParams(width, height);
        internal override ViewGroup.LayoutParams HostDefaultLayoutParams() =>
            Orientation == Orientation.Vertical ? new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) : new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        internal override void HostLayoutExtras(ViewGroup.LayoutParams p, LayoutAttributes a)
        {
            if (p is LayoutParams l && float.TryParse(a.Get("layout_weight"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var w)) l.Weight = w;
        }
        internal override void ApplyLayoutAttributes(LayoutAttributes a)
        {
            base.ApplyLayoutAttributes(a);
            if (a.Get("orientation") == "vertical") Orientation = Orientation.Vertical;
        }
        public float WeightSum { get; set; }
        /// <summary>
        /// Empty body: the gravity is dropped, while Android stores it and uses it to place the
        /// children.
        /// </summary>
        public void SetGravity(GravityFlags gravity) { }
    }

    public class FrameLayout : ViewGroup
    {
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public GravityFlags Gravity { get; set; }
        }

        internal override ViewGroup.LayoutParams HostNewLayoutParams(int width, int height) => new LayoutParams(width, height);
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public enum LayoutRules { LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15 }

    public class RelativeLayout : ViewGroup
    {
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            /// <summary>
            /// The rule methods have empty bodies, so no rule is kept; Android records each verb,
            /// with its anchor id, and lays the child out by them.
            /// </summary>
            public void AddRule(LayoutRules verb) { }
            public void AddRule(LayoutRules verb, int anchor) { }
            public void RemoveRule(LayoutRules verb) { }
        }

        internal override ViewGroup.LayoutParams HostNewLayoutParams(int width, int height) => new LayoutParams(width, height);
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public void SetGravity(GravityFlags gravity) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// Always returns true and scrolls nothing; Android moves to the top or bottom edge and
        /// returns whether it handled the move.
        /// </summary>
        public bool FullScroll(FocusSearchDirection direction) => true;
        public void SmoothScrollTo(int x, int y) { }
        public bool SmoothScrollingEnabled { get; set; }
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected HorizontalScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public bool FullScroll(FocusSearchDirection direction) => true;
        public void SmoothScrollTo(int x, int y) { }
    }

    public enum FocusSearchDirection { Up = 33, Down = 130, Left = 17, Right = 66 }

    public class TableLayout : LinearLayout
    {
        public TableLayout(Context context) : base(context) { }
        public TableLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class TableRow : LinearLayout
    {
        public TableRow(Context context) : base(context) { }
        public TableRow(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class GridLayout : ViewGroup
    {
        public GridLayout(Context context) : base(context) { }
        public GridLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int ColumnCount { get; set; }
        public int RowCount { get; set; }
    }

    public class Space : View
    {
        public Space(Context context) : base(context) { }
        public Space(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ImageView : View
    {
        public enum ScaleType { Matrix = 0, FitXy = 1, FitStart = 2, FitCenter = 3, FitEnd = 4, Center = 5, CenterCrop = 6, CenterInside = 7 }

        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>What the image shows: "@drawable/name", "bitmap WxH", a file or URL (Picasso, Glide).</summary>
        public string HostSource { get; set; }
        Drawable _drawable;
        public Drawable Drawable => _drawable;
        public void SetImageResource(int resId) { HostSource = "@drawable/" + (HostResources.Name("Drawable", resId) ?? HostResources.Name("Mipmap", resId) ?? resId.ToString()); _drawable = new Drawable { ResourceId = resId }; }
        public void SetImageBitmap(Bitmap bm) { HostSource = bm == null ? null : "bitmap " + bm.Width + "x" + bm.Height + (bm.Source != null ? " " + bm.Source : ""); _drawable = bm == null ? null : new BitmapDrawable(bm); }
        public virtual void SetImageDrawable(Drawable drawable) { HostSource = drawable?.ToString(); _drawable = drawable; }
        public void SetImageURI(Android.Net.Uri uri) { HostSource = uri?.ToString(); _drawable = uri == null ? null : new Drawable(); }
        /// <summary>
        /// Empty body: the scale type is not kept, unlike Android, which stores it and scales the
        /// image by it.
        /// </summary>
        public void SetScaleType(ScaleType scaleType) { }
        public void SetAdjustViewBounds(bool adjust) { }
        /// <summary>
        /// The color filter methods below have empty bodies; Android applies the filter to the
        /// drawn image.
        /// </summary>
        public void SetColorFilter(Color color) { }
        public void SetColorFilter(Color color, PorterDuff.Mode mode) { }
        public void SetColorFilter(int color, PorterDuff.Mode mode) { }
        public void SetColorFilter(ColorFilter filter) { }
        public void ClearColorFilter() { }
        public Android.Content.Res.ColorStateList ImageTintList { get; set; }
        public int ImageAlpha { get; set; } = 255;
        public void SetImageAlpha(int alpha) => ImageAlpha = alpha;

        internal override void ApplyLayoutAttributes(LayoutAttributes a)
        {
            base.ApplyLayoutAttributes(a);
            var src = a.Get("src") ?? a.Get("srcCompat");
            if (src != null) HostSource = src;
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// Progress is stored as given; Android clamps it into the bar's range, so
        /// IncrementProgressBy past Max stops at Max there but overshoots here.
        /// </summary>
        public int Progress { get; set; }
        public int Max { get; set; } = 100;
        public bool Indeterminate { get; set; }
        public int SecondaryProgress { get; set; }
        public void IncrementProgressBy(int diff) => Progress += diff;
        public Drawable ProgressDrawable { get; set; }
        public Drawable IndeterminateDrawable { get; set; }
        public Android.Content.Res.ColorStateList ProgressTintList { get; set; }
    }

    public class SeekBar : ProgressBar
    {
        public SeekBar(Context context) : base(context) { }
        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RatingBar : ProgressBar
    {
        public RatingBar(Context context) : base(context) { }
        public RatingBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public float Rating { get; set; }
        public int NumStars { get; set; } = 5;
    }

    public enum ToastLength { Short = 0, Long = 1 }

    /// <summary>A toast is shown to the driver: it prints the toasts since the last command.</summary>
    public class Toast : Java.Lang.Object
    {
        readonly Context _context;
        public Toast(Context context) { _context = context; }
        public string HostText { get; private set; }
        public ToastLength Duration { get; set; }
        public View View { get; set; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context) { HostText = text, Duration = duration };
        public static Toast MakeText(Context context, Java.Lang.ICharSequence text, ToastLength duration) => MakeText(context, text?.ToString(), duration);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => MakeText(context, context.Resources.GetString(resId), duration);
        public void SetText(string text) => HostText = text;
        public void SetText(int resId) => HostText = _context.Resources.GetString(resId);
        /// <summary>
        /// Empty body: the position is not kept, since Show passes only the text on.
        /// </summary>
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { }
        public void Show() => Screen.AddToast(HostText ?? TextOf(View));
        public void Cancel() { }
        static string TextOf(View v) => v is TextView t ? t.Text : v is ViewGroup g && g.ChildCount > 0 ? TextOf(g.GetChildAt(0)) : "";
    }

    public class NumberPicker : LinearLayout
    {
        public class ValueChangeEventArgs : EventArgs
        {
            public ValueChangeEventArgs(int oldVal, int newVal) { OldVal = oldVal; NewVal = newVal; }
            public int OldVal { get; }
            public int NewVal { get; }
        }
        public NumberPicker(Context context) : base(context) { }
        public NumberPicker(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public event EventHandler<ValueChangeEventArgs> ValueChanged;
        int _value;
        /// <summary>
        /// Raises ValueChanged on any change, including a set from code, and does not clamp to
        /// MinValue and MaxValue; Android's setter clamps or wraps the value and notifies its
        /// listener only for changes made by the user.
        /// </summary>
        public int Value { get => _value; set { var old = _value; _value = value; if (old != value) ValueChanged?.Invoke(this, new ValueChangeEventArgs(old, value)); } }
        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        public bool WrapSelectorWheel { get; set; }
        public string[] GetDisplayedValues() => DisplayedValues;
        public void SetDisplayedValues(string[] values) => DisplayedValues = values;
        internal string[] DisplayedValues;
    }
}
