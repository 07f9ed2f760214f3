/*
 * Supplies rows for the customer-group list view: a leading entry with Id -1, then the cached
 * customer groups sorted by name. GetView reuses row views through a holder kept in the view's
 * tag. It also highlights the row at the list view's checked position, so that list view must
 * already be in the activity's layout when the adapter is built.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using IXRIVAN.DAL;

namespace IXRIVAN
{
    class CustomersGroupAdapter : BaseAdapter<ClsCusGroup>
    {
        Activity _Context;
        List<ClsCusGroup> _GroupList;

        /// <summary>
        /// Found once in the constructor and read by GetView on every call for its
        /// CheckedItemPosition, so the lookup must succeed before any row is drawn.
        /// </summary>
        ListView parentView;

        public CustomersGroupAdapter(Activity context)
        {
            _Context = context;
            parentView = context.FindViewById<ListView>(Resource.Id.customersGroupListView);

            _GroupList = new List<ClsCusGroup>();
            // Added first so position 0 is always this entry, and GetItemId returns -1 for it;
            // cached groups fill positions 1 onward.
            _GroupList.Add(new ClsCusGroup(-1, "[کلیه گروهها]", "همه مشتریان", true));

            var list = Cache.CustomerGroups;
            if (list != null && list.Count > 0)
            {
                _GroupList.AddRange(list.OrderBy(x => x.Name));
            }
        }

        public override ClsCusGroup this[int position]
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

            // Both branches set background and text color, because a recycled row may still carry
            // the highlight from the position it showed before.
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

        /// <summary>
        /// Derives from Java.Lang.Object because View.Tag only holds Java objects; caching the
        /// TextView avoids a FindViewById on each reuse.
        /// </summary>
        class CustomerGroupViewHolder : Java.Lang.Object
        {
            public TextView Name { get; set; }
        }
    }
}
