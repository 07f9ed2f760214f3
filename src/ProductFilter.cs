using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Widget;
using IXRIVAN.DAL;
using IXRIVAN.Interfaces;

namespace IXRIVAN
{
    /// <summary>
    /// Filters a product adapter's list by name or code; an empty text shows the whole list.
    /// The result is sorted by the adapter's own sort and put into its Items.
    /// </summary>
    class ProductFilter : Filter
    {
        readonly IProductAdapter adapter;
        readonly List<ClsProducts> originalList;
        readonly Context context;
        readonly int groupId;

        public ProductFilter(IProductAdapter adapter, List<ClsProducts> originalList, Context context, int groupId = 0)
        {
            this.adapter = adapter;
            this.originalList = originalList ?? new List<ClsProducts>();
            this.context = context;
            this.groupId = groupId;
        }

        protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
        {
            string text = constraint?.ToString().Trim() ?? "";
            var list = string.IsNullOrEmpty(text)
                ? originalList.ToList()
                : originalList.Where(x => (x.Name ?? "").Contains(text) || (x.IdProducts ?? "").Contains(text)).ToList();
            return new FilterResults { Values = new ListHolder { List = list }, Count = list.Count };
        }

        protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
        {
            var list = (results.Values as ListHolder)?.List ?? new List<ClsProducts>();
            adapter.Items = adapter.Sort(list).ToList();
            adapter.NotifyDataSetChanged();
        }

        class ListHolder : Java.Lang.Object
        {
            public List<ClsProducts> List;
        }
    }
}
