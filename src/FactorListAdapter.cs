/*
 * Shows ClsPishFactor records in a RecyclerView. When a search string is given, the constructor
 * keeps only the records whose Description contains it. Each row shows the record's numbers, date
 * and account name, plus a status badge whose color comes from the record's temp, delivery and
 * server fields. Tapping a row turns its adapter position into the record Id and passes that Id to
 * the owning Factor_List_Activity. If the constructor, count, Id lookup or binding throws, the
 * exception is logged with Loger and reported to Firebase Crash instead of being passed on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Firebase.Crash;
using IXRIVAN.Activities;
using IXRIVAN.DAL;
using IXRIVAN.Interfaces;

namespace IXRIVAN
{
    class FactorListAdapter : RecyclerView.Adapter, ISwipeable<IDataItem>
    {
        Factor_List_Activity context;
        RecyclerView recycler;
        /// <summary>
        /// Public and replaceable through SetItems. With no search string this is the caller's own
        /// list, not a copy.
        /// </summary>
        public List<ClsPishFactor> items = new List<ClsPishFactor>();

        public FactorListAdapter(RecyclerView recycler, Factor_List_Activity context, List<ClsPishFactor> items,string SearchString)
        {
            try
            {
                this.recycler = recycler;
                this.context = context;
                // Null and empty search strings both keep the whole list. Otherwise the match is
                // an ordinal, case-sensitive substring test, and records with a null Description
                // are skipped: searching "ab" keeps "xabc" but not "ABC".
                if (SearchString == null)
                {
                    this.items = items;
                }
                else if (SearchString == "")
                {
                    this.items = items;
                }
                else
                {
                    this.items = new List<ClsPishFactor>();
                    foreach (ClsPishFactor item in items)
                    {
                        if (item.Description != null && item.Description.Contains(SearchString))
                            this.items.Add(item);
                    }
                }
            }
            catch (Exception v)
            {
                Loger.StartLog(v, "");
                FirebaseCrash.Report(v);
            }
        }


        /// <summary>
        /// Returns 0 if counting throws, so the list shows as empty.
        /// </summary>
        public override int ItemCount { get {
                try
                {
                    return items.Count;

                }
                catch (Exception v)
                {
                    Loger.StartLog(v, "");
                    FirebaseCrash.Report(v);
                    return 0;
                }
            } }

        /// <summary>
        /// Builds a new list, so changing the result does not change this adapter; SetItems must be
        /// called to apply changes.
        /// </summary>
        public List<IDataItem> GetItems()
        {
            return items.Cast<IDataItem>().ToList();
        }

        /// <summary>
        /// Every entry must be a ClsPishFactor; any other IDataItem makes Cast throw
        /// InvalidCastException during ToList. No change notification is raised here.
        /// </summary>
        public void SetItems(List<IDataItem> items)
        {
            this.items = items.Cast<ClsPishFactor>().ToList();
        }

        /// <summary>
        /// An out-of-range position, such as NoPosition (-1), throws inside the try and gives 0
        /// instead of an Id.
        /// </summary>
        public override long GetItemId(int position)
        {
            try
            {
                return items[position].Id;
            }
            catch (Exception v)
            {
                Loger.StartLog(v, "");
                FirebaseCrash.Report(v);
                return 0;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {

            FactorListViewHolder vh = holder as FactorListViewHolder;

            try
            {
                ClsPishFactor item = items[position];


                vh.ID2.Text = item.Id2.ToString();
                vh.Sum.Text = item.Sum.ToString("N0");
                // The description is hidden when empty. Visible is set again in the other branch
                // because a recycled row may have been hidden for an earlier record.
                if (!string.IsNullOrEmpty(item.Description))
                {
                    vh.Description.Text = item.Description;
                    vh.Description.Visibility = ViewStates.Visible;
                }

                else
                    vh.Description.Visibility = ViewStates.Gone;

                vh.Date.Text = item.DateSh;
                vh.FullName.Text = item.HesabName;
                // The first matching condition wins, so a temp record is light gray whatever its
                // server state, and DeliveryId above 0 gives dark green even when ServerId is
                // positive. With a MaxTryCount of 3, a ServerId of -3 or lower is dark red, while
                // 0, -1 or -2 fall through to yellow.
                if (item.IsTemp)
                {
                    vh.ServerSend.SetBackgroundColor(Color.LightGray);

                }
                else if (item.DeliveryId > 0)
                {
                    vh.ServerSend.SetBackgroundColor(Color.DarkGreen);
                }
                else if (item.ServerId > 0)
                {
                    vh.ServerSend.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.OrangeColor)));
                }
                else if (item.ServerId <= -ClsPishFactor.MaxTryCount)
                {
                    vh.ServerSend.SetBackgroundColor(Color.DarkRed);
                }
                else
                {
                    vh.ServerSend.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.YellowColor)));
                }

                vh.ServerSend.SetTextColor(Color.White);
                vh.ServerSend.Text = item.ServerSt;
            }
            catch (Exception v)
            {
                Loger.StartLog(v, "");
                FirebaseCrash.Report(v);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.FactorListRow, parent, false);
            Android.Widget.LinearLayout l2 = (itemView.FindViewById<Android.Widget.LinearLayout>(Resource.Id.factorslist_row_parentLayout));
            // The handler is attached once per created row, not per bind, so recycled rows never
            // collect duplicate handlers; the record is looked up at click time.
            l2.Click += Parent_Click;
            return new FactorListViewHolder(itemView);


        }

        private void Parent_Click(object sender, EventArgs e)
        {
            // The sender is the row's parent LinearLayout. Its adapter position maps to a record
            // Id through GetItemId, which returns 0 for an invalid position.
            var item = (View)sender;
            int position = recycler.GetChildAdapterPosition(item);
            long id =  GetItemId(position);
            context.OnListItemClick(id);
        }

        private class FactorListViewHolder : RecyclerView.ViewHolder
        {


            public TextView ID2 { get; set; }
            public TextView Sum { get; set; }
            public TextView Description { get; set; }
            public TextView Date { get; set; }
            public TextView FullName { get; set; }
            public TextView ServerSend { get; set; }
            public LinearLayout Parent { get; set; }

            public FactorListViewHolder(View itemView) : base(itemView)
            {


                ID2 = ItemView.FindViewById<TextView>(Resource.Id.factorslist_row_id);
                Sum = ItemView.FindViewById<TextView>(Resource.Id.factorslist_row_sum);
                Description = ItemView.FindViewById<TextView>(Resource.Id.factorslist_row_description);
                Date = ItemView.FindViewById<TextView>(Resource.Id.factorslist_row_date);
                FullName = ItemView.FindViewById<TextView>(Resource.Id.factorslist_row_fullname);
                ServerSend = ItemView.FindViewById<TextView>(Resource.Id.factorslist_row_serversendsign);
                Parent = itemView.FindViewById<LinearLayout>(Resource.Id.factorslist_row_parentLayout);
            }
        }
    }
}
