using Android.Content;
using Android.Gms.Maps;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;

namespace IXRIVAN
{
    /// <summary>
    /// MapFragment that raises TouchDown and TouchUp by laying a transparent, full-size FrameLayout
    /// over the map view.
    /// </summary>
    public class TouchableMapFragment : MapFragment
    {
        public event EventHandler TouchDown;
        public event EventHandler TouchUp;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View layout = base.OnCreateView(inflater, container, savedInstanceState);

            // The overlay is added last, so it sits on top. It has no children, so its base
            // dispatch does not consume the touch and the map beneath still gets it.
            TouchableWrapper frameLayout = new TouchableWrapper(Activity);
            frameLayout.SetBackgroundColor(Android.Graphics.Color.Transparent);
            ((ViewGroup)layout).AddView(frameLayout, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));

            // Forwarded with the fragment as sender; with no subscriber nothing is raised.
            frameLayout.TouchUp += () => TouchUp?.Invoke(this, EventArgs.Empty);
            frameLayout.TouchDown += () => TouchDown?.Invoke(this, EventArgs.Empty);

            return layout;
        }

        public static TouchableMapFragment NewInstance()
            => new TouchableMapFragment();

        class TouchableWrapper : FrameLayout
        {
            public Action TouchDown, TouchUp;

            /// <summary>
            /// Needed so the runtime can create the managed wrapper for an existing Java instance.
            /// </summary>
            protected TouchableWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public TouchableWrapper(Context context) : this(context, null)
            {
            }

            public TouchableWrapper(Context context, IAttributeSet attrs) : this(context, attrs, 0)
            {
            }

            public TouchableWrapper(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
            {
            }

            public override bool DispatchTouchEvent(MotionEvent e)
            {
                switch (e.Action)
                {
                    case MotionEventActions.Down:
                        TouchDown?.Invoke();
                        break;
                    case MotionEventActions.Up:
                    // Cancel is treated like Up, so every Down is followed by a TouchUp even when
                    // a parent takes over the gesture.
                    case MotionEventActions.Cancel:
                        TouchUp?.Invoke();
                        break;
                }
                return base.DispatchTouchEvent(e);
            }
        }
    }
}
