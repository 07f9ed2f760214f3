using Android.Content;
using Android.Util;
using Android.Widget;

namespace IXRIVAN.ViewAux
{
    /// <summary>
    /// کادر ورود متن با قلم فارسی برنامه
    /// </summary>
    public class PersianEditText : EditText
    {
        public PersianEditText(Context context) : base(context)
        {
        }

        public PersianEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
