using Android.Content;
using Android.Util;
using Android.Widget;

namespace IXRIVAN.ViewAux
{
    /// <summary>
    /// دکمه تغییر نمایش فهرست کالا؛ حالت فعلی را نگه می دارد
    /// </summary>
    internal class ViewModeImageView : ImageView
    {
        public ViewMode Mode { get; private set; } = ViewMode.List;

        public ViewModeImageView(Context context) : base(context)
        {
        }

        public ViewModeImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void ChangeMode(ViewMode mode)
        {
            Mode = mode;
        }
    }
}
