using Android.Content;
using Android.Util;
using Android.Widget;

namespace IXRIVAN.ViewAux
{
    /// <summary>
    /// جعبه انتخاب با قلم فارسی برنامه
    /// </summary>
    public class PersianCheckBox : CheckBox
    {
        public PersianCheckBox(Context context) : base(context)
        {
        }

        public PersianCheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
