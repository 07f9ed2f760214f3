using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;

namespace IXRIVAN.ViewAux
{
    /// <summary>
    /// A gap of the given height under every row of a RecyclerView.
    /// </summary>
    internal class VerticalSpaceItemDecoration : RecyclerView.ItemDecoration
    {
        private readonly int height;

        public VerticalSpaceItemDecoration(int height)
        {
            this.height = height;
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            outRect.Bottom = height;
        }
    }
}
