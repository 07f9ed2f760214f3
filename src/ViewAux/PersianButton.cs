using Android.Content;
using Android.Util;
using Android.Widget;

namespace IXRIVAN.ViewAux
{
    /// <summary>
    /// دکمه با قلم فارسی برنامه
    /// </summary>
    public class PersianButton : Button
    {
        public PersianButton(Context context) : base(context)
        {
        }

        public PersianButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
