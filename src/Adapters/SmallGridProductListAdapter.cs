using System.Collections.Generic;
using Android.App;
using Android.Support.V7.Widget;
using IXRIVAN.DAL;

namespace IXRIVAN.Adapters
{
    /// <summary>
    /// The product cards of the invoice's product tab in the small grid; Factor_Products_Activity
    /// gives it more columns than the medium grid.
    /// </summary>
    class SmallGridProductListAdapter : MediumGridProductListAdapter
    {
        public SmallGridProductListAdapter(IEnumerable<ClsProducts> products, Activity context, RecyclerView recycler)
            : base(products, context, recycler)
        {
        }
    }
}
