/*
 * Declares members an adapter needs to hold a product list, sort products, signal data changes and
 * set a price level.
 */
using IXRIVAN.DAL;
using IXRIVAN.Enum;
using System.Collections.Generic;

namespace IXRIVAN.Classes
{
    interface IProductAdapter
    {
        List<ClsProducts> Items { get; set; }
        void NotifyDataSetChanged();
        IEnumerable<ClsProducts> Sort(IEnumerable<ClsProducts> items);
        void ChangePriceLevel(ProductPriceLevel level);
    }
}
