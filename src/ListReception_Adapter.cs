/*
 * Shows ClsReception records in a ListView, optionally narrowed once at construction by a search
 * string matched against Description. GetView reuses or inflates a row and fills its text views
 * from the item at that position, including the full name taken from CustomerInfo. Failed lookups
 * are logged through Loger and answered with a fallback: 0 for ids and counts, an empty
 * ClsReception for the indexer, and null for a row view.
 */
using Android.App;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using System;
using System.Collections.Generic;
using IXRIVAN.DAL;
using IXRIVAN.Classes.Misc;

namespace IXRIVAN
{
    class ListReception_Adapter : BaseAdapter<ClsReception>
    {

        public List<ClsReception> items = new List<ClsReception>();
        Activity context;

        public ListReception_Adapter(Activity context, List<ClsReception> items, string SearchString) : base()
        {
            try
            {
                this.context = context;

                // Null or empty search text keeps the caller's list object itself. Other text
                // builds a new list of the items whose Description contains it, compared ordinally
                // and case-sensitively.
                if(SearchString==null)
                {
                    this.items = items;
                }else
                if (SearchString == "")
                {
                    this.items = items;
                }
                else
                {
                    this.items = new List<ClsReception>();
                    foreach (ClsReception clsFactor in items)
                    {
                        if (clsFactor.Description.Contains(SearchString))
                        {
                            this.items.Add(clsFactor);
                        }
                    }
                }
            }
            catch (System.Exception error)
            {
                IXRIVAN.DAL.Loger.StartLog(error);
            }

        }

        /// <summary>
        /// Uses the record's Id as the row id; a position outside the list is logged and returns 0.
        /// </summary>
        public override long GetItemId(int position)
        {
            try
            {
                return items[position].Id;
            }
            catch (System.Exception error)
            {
                IXRIVAN.DAL.Loger.StartLog(error);
                return 0;
            }
        }

        /// <summary>
        /// Returns a new empty ClsReception rather than null for an invalid position, so callers
        /// get an object either way.
        /// </summary>
        public override ClsReception this[int position]
        {
            get
            {
                try
                {
                    return items[position];
                }
                catch (System.Exception error)
                {
                    IXRIVAN.DAL.Loger.StartLog(error);
                    return new ClsReception();
                }
            }
        }

        public override int Count
        {
            get
            {
                try
                {
                    return items.Count;
                }
                catch (System.Exception error)
                {
                    IXRIVAN.DAL.Loger.StartLog(error);
                    return 0;
                }
            }
        }

        /// <summary>
        /// convertView is reused when the ListView supplies one, so only the text is reassigned;
        /// otherwise the row layout is inflated without a parent.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                ClsReception tempItem = items[position];
                View view = convertView;

                if (view == null)
                {
                    view = context.LayoutInflater.Inflate(Resource.Layout.list_reception_item, null);

                }

                view.FindViewById<TextView>(Resource.Id.list_item_rec_tv_id).Text = tempItem.Id2.ToString();
                // "N0" rounds to a whole number with group separators, so 15000 shows as "15,000"
                // in an English culture.
                view.FindViewById<TextView>(Resource.Id.list_item_rec_tv_sum).Text = tempItem.Sum.ToString("N0");
                view.FindViewById<TextView>(Resource.Id.list_item_rec_tv_desc).Text = tempItem.Description;
                view.FindViewById<TextView>(Resource.Id.list_item_rec_tv_date).Text = tempItem.DateSh;
                view.FindViewById<TextView>(Resource.Id.list_item_rec_tv_fullname).Text = tempItem.CustomerInfo.FullName;
                view.FindViewById<TextView>(Resource.Id.list_item_rec_tv_severst).Text = tempItem.ServerSt;
                return view;
            }
            catch (System.Exception error)
            {
                IXRIVAN.DAL.Loger.StartLog(error);
                return null;
            }
        }

        void Item_DeliveryStatusChanged(object sender, DeliveryStatusChangedEventArgs e)
        {

            var tempSender = (sender as ClsReception);
            var index = items.FindIndex(x => x.Id2 == tempSender.Id2);
            items[index] = e.Item;

            this.NotifyDataSetChanged();
        }

    }


}
