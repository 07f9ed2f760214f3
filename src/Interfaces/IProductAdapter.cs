/*
 * A product adapter contract: set Items, order sequences with Sort, and switch the price level.
 * NotifyDataSetChanged is the refresh call after changes.
 */
using System.Collections.Generic;
using IXRIVAN.DAL;
using IXRIVAN.Enum;

namespace IXRIVAN.Interfaces
{
    internal interface IProductAdapter
    {
        List<ClsProducts> Items { get; set; }
        void NotifyDataSetChanged();
        IEnumerable<ClsProducts> Sort(IEnumerable<ClsProducts> items);
        void ChangePriceLevel(ProductPriceLevel level);
    }
}
