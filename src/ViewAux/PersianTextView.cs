using Android.Content;
using Android.Util;
using Android.Widget;

namespace IXRIVAN.ViewAux
{
    /// <summary>
    /// متن با قلم فارسی برنامه
    /// </summary>
    public class PersianTextView : TextView
    {
        public PersianTextView(Context context) : base(context)
        {
        }

        public PersianTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
