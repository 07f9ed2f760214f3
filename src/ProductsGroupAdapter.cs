/*
 * Supplies rows for the product-group list view: a leading Id -1 entry plus the cached product
 * groups sorted by name, reduced to the entries whose Level is 1. Row building and checked-row
 * highlighting follow the same holder-and-tag pattern as the customer-group adapter, reusing its
 * row layout and view ids.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using IXRIVAN.DAL;

namespace IXRIVAN
{
    class ProductsGroupAdapter : BaseAdapter<ClsPrdGroup>
    {
        Activity _Context;
        List<ClsPrdGroup> _GroupList;

        ListView parentView;

        public ProductsGroupAdapter(Activity context)
        {
            _Context = context;
            parentView = context.FindViewById<ListView>(Resource.Id.productGroupListView);

            _GroupList = new List<ClsPrdGroup>();
            _GroupList.Add(new ClsPrdGroup(-1, "[کلیه گروهها]", "همه کالاها", true, 0, "", "", ""));

            // Sorted by Name before merging, so the relative order carries through the Level
            // filter below.
            var list = Cache.ProductGroups.OrderBy(x => x.Name).ToList();
            if (list != null && list.Count > 0)
            {
                _GroupList.AddRange(list);
            }

            // The filter runs after the merge, so Count, the indexer and GetItemId all index the
            // filtered list; the leading entry stays only if its own Level is 1.
            _GroupList = _GroupList.Where(x => x.Level == 1).ToList();
        }

        public override ClsPrdGroup this[int position]
        {
            get
            {
                return _GroupList[position];
            }
        }

        public override int Count
        {
            get
            {
                return _GroupList.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return _GroupList[position].Id;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View row = convertView;

            CustomerGroupViewHolder cvh;

            if (row == null)
            {
                row = _Context.LayoutInflater.Inflate(Resource.Layout.spincustomergrouprow, null);

                cvh = new CustomerGroupViewHolder();
                cvh.Name = row.FindViewById<TextView>(Resource.Id.customerGroupRowName);

                row.Tag = cvh;
            }
            else
            {
                cvh = row.Tag as CustomerGroupViewHolder;
            }

            cvh.Name.Text = _GroupList[position].ToString();

            // Colors are set in both branches so that a recycled row does not keep the highlight
            // of the position it last showed.
            if (parentView.CheckedItemPosition == position)
            {
                row.SetBackgroundResource(Resource.Color.btncancelcolor);
                cvh.Name.SetTextColor(Color.White);
            }
            else
            {
                cvh.Name.SetTextColor(Color.DarkSlateGray);
                row.SetBackgroundColor(Color.Transparent);
            }

            return row;
        }

        class CustomerGroupViewHolder : Java.Lang.Object
        {
            public TextView Name { get; set; }
        }
    }
}
