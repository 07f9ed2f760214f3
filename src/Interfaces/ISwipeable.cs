/*
 * Takes typed items in but hands them back as removable IDataItem entries.
 */
using System.Collections.Generic;

namespace IXRIVAN.Interfaces
{
    internal interface ISwipeable<T>
    {
        List<IDataItem> GetItems();
        void SetItems(List<T> items);
    }
}
