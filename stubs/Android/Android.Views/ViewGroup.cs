// Stand-in for the Android host: Android.Views.ViewGroup, a view with children.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public class ViewGroup : View, IViewParent
    {
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) { Width = source.Width; Height = source.Height; }
            /// <summary>
            /// Attributes are ignored and Width and Height stay 0, while Android reads layout_width
            /// and layout_height from them.
            /// </summary>
            public LayoutParams(Context c, IAttributeSet attrs) { }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }

        public class ChildViewAddedEventArgs : EventArgs { }

        readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal IReadOnlyList<View> Children => _children;
        public int ChildCount => _children.Count;
        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;
        public int IndexOfChild(View child) => _children.IndexOf(child);
        public DescendantFocusability DescendantFocusability { get; set; }
        /// <summary>
        /// Both default to false here, whereas Android clips children and padding by default.
        /// </summary>
        public bool ClipChildren { get; set; }
        public bool ClipToPadding { get; set; }

        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index)
        {
            if (child == null) throw new Java.Lang.IllegalArgumentException("Cannot add a null child view to a ViewGroup");
            if (child.Parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.Parent = this;
            if (child.LayoutParameters == null) child.LayoutParameters = HostDefaultLayoutParams();
            if (index < 0 || index > _children.Count) _children.Add(child); else _children.Insert(index, child);
            OnHostChildAdded(child);
        }
        public virtual void AddView(View child, LayoutParams lp) { child.LayoutParameters = lp; AddView(child); }
        public virtual void AddView(View child, int index, LayoutParams lp) { child.LayoutParameters = lp; AddView(child, index); }
        public virtual void AddView(View child, int width, int height) { child.LayoutParameters = new LayoutParams(width, height); AddView(child); }
        public virtual void RemoveView(View child) { if (_children.Remove(child)) child.Parent = null; }
        public virtual void RemoveViewAt(int index) { var c = GetChildAt(index); if (c != null) RemoveView(c); }
        public virtual void RemoveAllViews() { foreach (var c in _children) c.Parent = null; _children.Clear(); }
        public void RemoveAllViewsInLayout() => RemoveAllViews();
        public void RemoveViews(int start, int count) { for (int i = 0; i < count; i++) RemoveViewAt(start); }
        internal virtual void OnHostChildAdded(View child) { }

        /// <summary>Layout params of this group's kind (Android's generateLayoutParams / generateDefaultLayoutParams).</summary>
        internal virtual LayoutParams HostNewLayoutParams(int width, int height) => new MarginLayoutParams(width, height);
        internal virtual LayoutParams HostDefaultLayoutParams() => HostNewLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        internal LayoutParams HostLayoutParams(LayoutAttributes a)
        {
            var p = HostNewLayoutParams(LayoutAttributes.Size(a.Get("layout_width")), LayoutAttributes.Size(a.Get("layout_height")));
            if (p is MarginLayoutParams m)
            {
                var all = a.Get("layout_margin");
                int M(string name) => LayoutAttributes.Size(a.Get(name) ?? all ?? "0dp");
                m.SetMargins(M(a.Get("layout_marginStart") != null ? "layout_marginStart" : "layout_marginLeft"), M("layout_marginTop"),
                    M(a.Get("layout_marginEnd") != null ? "layout_marginEnd" : "layout_marginRight"), M("layout_marginBottom"));
            }
            HostLayoutExtras(p, a);
            return p;
        }
        internal virtual void HostLayoutExtras(LayoutParams p, LayoutAttributes a) { }

        internal override View FindViewTraversal(int id)
        {
            if (Id == id) return this;
            foreach (var c in _children.ToArray())
            {
                var v = c.FindViewTraversal(id);
                if (v != null) return v;
            }
            return null;
        }

        internal override View FindTagTraversal(Java.Lang.Object tag)
        {
            if (Tag != null && Tag.Equals(tag)) return this;
            foreach (var c in _children.ToArray())
            {
                var v = c.FindTagTraversal(tag);
                if (v != null) return v;
            }
            return null;
        }

        public override void ClearFocus() { base.ClearFocus(); foreach (var c in _children) c.ClearFocus(); }
    }

    public enum DescendantFocusability { BeforeDescendants = 131072, AfterDescendants = 262144, BlockDescendants = 393216 }
}
