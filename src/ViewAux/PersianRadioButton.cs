using Android.Content;
using Android.Util;
using Android.Widget;

namespace IXRIVAN.ViewAux
{
    /// <summary>
    /// دکمه رادیویی با قلم فارسی برنامه
    /// </summary>
    public class PersianRadioButton : RadioButton
    {
        public PersianRadioButton(Context context) : base(context)
        {
        }

        public PersianRadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
