/*
 * Wraps the map fragment's view in a transparent, full-size FrameLayout that reports the start and
 * end of each touch gesture. Those reports are forwarded as the fragment's TouchDown and TouchUp
 * events. The wrapper still passes every event on to the map underneath.
 */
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
    /// MapFragment that raises TouchDown and TouchUp by wrapping the map view in a transparent,
    /// full-size FrameLayout.
    /// </summary>
    public class TouchableMapFragment : MapFragment
    {
        public event EventHandler TouchDown;
        public event EventHandler TouchUp;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View layout = base.OnCreateView(inflater, container, savedInstanceState);

            // The wrapper holds the map view as its child, so its base dispatch passes the touch
            // on to the map and the wrapper keeps receiving the gesture the map consumes.
            TouchableWrapper frameLayout = new TouchableWrapper(Activity);
            frameLayout.SetBackgroundColor(Android.Graphics.Color.Transparent);
            frameLayout.AddView(layout, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));

            // The lambdas read the fragment's events only when they fire, so handlers added after
            // OnCreateView still receive them.
            frameLayout.TouchUp += () => TouchUp?.Invoke(this, EventArgs.Empty);
            frameLayout.TouchDown += () => TouchDown?.Invoke(this, EventArgs.Empty);

            return frameLayout;
        }

        public static TouchableMapFragment NewInstance()
            => new TouchableMapFragment();

        class TouchableWrapper : FrameLayout
        {
            public Action TouchDown, TouchUp;

            /// <summary>
            /// Constructor that the Xamarin runtime uses to wrap an existing Java instance.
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
                // The callbacks fire before the event is dispatched, so they run whether or not
                // the map consumes the touch. Cancel also reports TouchUp, so a gesture taken over
                // by a parent still ends with TouchUp.
                switch (e.Action)
                {
                    case MotionEventActions.Down:
                        TouchDown?.Invoke();
                        break;
                    case MotionEventActions.Up:
                    case MotionEventActions.Cancel:
                        TouchUp?.Invoke();
                        break;
                }
                return base.DispatchTouchEvent(e);
            }
        }
    }
}
