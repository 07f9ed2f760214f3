using Android.Content;
using Android.Util;
using Android.Widget;

namespace IXRIVAN.ViewAux
{
    /// <summary>
    /// کادر متن با پیشنهاد با قلم فارسی برنامه
    /// </summary>
    public class PersianAutoCompleteTextView : AutoCompleteTextView
    {
        public PersianAutoCompleteTextView(Context context) : base(context)
        {
        }

        public PersianAutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
