/*
 * Shows ClsPishFactor records in a RecyclerView, optionally narrowed by a search string when the
 * adapter is built. The constructor fixes the item list once. OnCreateViewHolder inflates rows and
 * caches their views in FactorListViewHolder, and OnBindViewHolder fills those views and attaches
 * a click handler. A tap maps the row back to its adapter position, turns that into the record's
 * Id through GetItemId, and passes the Id to the owning Factor_List_Activity. Exceptions are
 * logged through Loger and replaced by a fallback value.
 */
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using IXRIVAN.Activities;
using IXRIVAN.Classes.Misc;
using IXRIVAN.DAL;
using System;
using System.Collections.Generic;

namespace IXRIVAN
{
    class Factor_List_Adapter : RecyclerView.Adapter
    {
        /// <summary>
        /// With no search text this is the caller's own list object, not a copy, so changes made to
        /// that list elsewhere are seen here.
        /// </summary>
        public List<ClsPishFactor> items = new List<ClsPishFactor>();
         RecyclerView recycler;
        Factor_List_Activity context;
        public Factor_List_Adapter(RecyclerView recycler, Factor_List_Activity context, List<ClsPishFactor> items, string SearchString) : base()
        {
            try
            {
                this.recycler = recycler;
                this.context = context;
                // Null and empty search text both keep every item. Any other text keeps only items
                // whose Description contains it as an ordinal, case-sensitive substring, so "ab"
                // keeps "xabc" but not "AB"; items with a null Description are skipped.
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
                    foreach (ClsPishFactor clsFactor in items)
                    {
                        if (clsFactor.Description != null && clsFactor.Description.Contains(SearchString))
                        {
                            this.items.Add(clsFactor);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                IXRIVAN.DAL.Loger.StartLog(error);
            }

        }

        /// <summary>
        /// Returns the record's Id for a position. An out-of-range position, such as -1 for a row
        /// no longer tied to the adapter, is caught, logged and answered with 0.
        /// </summary>
        public override long GetItemId(int position)
        {
            try
            {
                return items[position].Id;
            }
            catch (Exception error)
            {
                IXRIVAN.DAL.Loger.StartLog(error);
                return 0;
            }
        }


        public override int ItemCount
        {
            get
            {
                try
                {
                    return items.Count;
                }
                catch (Exception error)
                {
                    IXRIVAN.DAL.Loger.StartLog(error);
                    return 0;
                }
            }
           
        }

        /// <summary>
        /// Looks up each row's child views once, when the holder is created, so binding a recycled
        /// row only assigns text and colours.
        /// </summary>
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
                ID2 = base.ItemView.FindViewById<TextView>(Resource.Id.list_item_factor_tv_id);
                Sum = base.ItemView.FindViewById<TextView>(Resource.Id.list_item_factor_tv_sum);
                Description = base.ItemView.FindViewById<TextView>(Resource.Id.list_item_factor_tv_desc);
                Date = base.ItemView.FindViewById<TextView>(Resource.Id.list_item_factor_tv_date);
                FullName = base.ItemView.FindViewById<TextView>(Resource.Id.list_item_factor_tv_fullname);
                ServerSend = base.ItemView.FindViewById<TextView>(Resource.Id.list_item_factor_tv_severst);
                Parent = itemView.FindViewById<LinearLayout>(Resource.Id.list_item_factor_container);
            }

        }


        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            FactorListViewHolder vh = (holder as FactorListViewHolder);

            try
            {
                var tempItem = items[position];
                vh.ID2.Text = tempItem.Id2.ToString();
                // "N0" formats with group separators and no decimals under the current culture, so
                // 1234567 becomes "1,234,567" in an English culture.
                vh.Sum.Text = tempItem.Sum.ToString("N0");
                // Visibility is set in both branches because holders are reused: a row that was
                // Gone for an earlier item stays Gone unless it is made Visible again.
                if(!string.IsNullOrEmpty(tempItem.Description))
                {
                    vh.Description.Text = tempItem.Description;
                    vh.Description.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.Description.Visibility = ViewStates.Gone;
                }
                vh.Date.Text = tempItem.DateSh;
                vh.FullName.Text = tempItem.HesabName;

                // The status colour follows a fixed precedence: temporary, then delivered
                // (DeliveryId above 0), then sent (ServerId above 0), then ServerId at or below
                // -MaxTryCount, else the default blue. A temporary item with DeliveryId 5 is
                // therefore still light gray.
                if (tempItem.IsTemp)
                {
                    vh.ServerSend.SetBackgroundColor(Color.LightGray);
                }
                else if (tempItem.DeliveryId > 0)
                {
                    vh.ServerSend.SetBackgroundColor(Color.DarkGreen);
                }
                else if (tempItem.ServerId > 0)
                {
                    vh.ServerSend.SetBackgroundColor(new Color(ContextCompat.GetColor(context, Resource.Color.refAndroidColor)));
                }
                else if (tempItem.ServerId <= -ClsPishFactor.MaxTryCount)
                {
                    vh.ServerSend.SetBackgroundColor(Color.DarkRed);
                }
                else
                {
                    vh.ServerSend.SetBackgroundColor(new Color(ContextCompat.GetColor(context, Resource.Color.refBlue)));
                }

                vh.ServerSend.SetTextColor(Color.White);

                vh.ServerSend.Text = tempItem.ServerSt;

                // Removing before adding keeps exactly one Parent_Click subscription on a recycled
                // row; otherwise each rebind would add another and one tap would call
                // OnListItemClick several times.
                vh.Parent.Click -= Parent_Click;
                vh.Parent.Click += Parent_Click;
            }
            catch (Exception error)
            {
                IXRIVAN.DAL.Loger.StartLog(error);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.list_item_factor, parent, false);
            FactorListViewHolder vh = new FactorListViewHolder(itemView);
            return vh;
        }

        /// <summary>
        /// The sender is the row container. Its adapter position is read from the RecyclerView at
        /// tap time rather than stored at bind time, so it matches the current item order.
        /// </summary>
        private void Parent_Click(object sender, EventArgs e)
        {
            var view = (View)sender;
            int position = recycler.GetChildAdapterPosition(view);
            var _id = GetItemId(position);

            context.OnListItemClick(_id);
        }



    }


}
