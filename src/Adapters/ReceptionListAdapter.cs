/*
 * Lists receptions as cards, optionally narrowed to those whose description contains a search
 * string, and opens the reception activity when a card is tapped. Each member catches exceptions,
 * writes them through Loger and reports them to Firebase Crash instead of letting them reach the
 * caller. Where a value is needed, it returns a fallback. Clicks are wired once per created row.
 * They map the tapped card back to its item through the RecyclerView's current adapter position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRIVAN.DAL;
using Android.App;
using Android.Support.V7.Widget;
using Android.Views;
using IXRIVAN.ViewAux;
using Android.Content;
using Android.Support.V7.App;
using Firebase.Crash;

namespace IXRIVAN.Adapters
{
    class ReceptionListAdapter : RecyclerView.Adapter
    {
        readonly Activity context;
        /// <summary>
        /// With no search this is the caller's own list, not a copy; with a search it is a new list
        /// holding only the matching rows.
        /// </summary>
        private List<ClsReception> items = new List<ClsReception>();
        readonly RecyclerView recycler;

        public ReceptionListAdapter(Activity context, List<ClsReception> items, string searchString, RecyclerView recycler)
        {
            try
            {
                this.context = context;
                this.recycler = recycler;

                // string.Contains is ordinal and case-sensitive, so searching "abc" keeps "xabcy"
                // but not "ABC".
                if (string.IsNullOrEmpty(searchString))
                {
                    this.items = items;
                }
                else
                {
                    this.items = new List<ClsReception>();
                    foreach (var row in items)
                    {
                        if (row.Description.Contains(searchString))
                            this.items.Add(row);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // If filtering throws partway through, the adapter keeps only the rows added
                // before the failure.
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        public override int ItemCount
        {
            get
            {
                return items.Count;
            }
        }

        /// <summary>
        /// Returns a new empty ClsReception instead of throwing when the position cannot be read,
        /// after logging and reporting the error.
        /// </summary>
        public ClsReception this[int position]
        {
            get
            {
                try
                {
                    return items[position];
                }
                catch (System.Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
                    return new ClsReception();
                }
            }
        }

        /// <summary>
        /// The reception's Id serves as the RecyclerView item id; if the position cannot be read, 0
        /// is returned.
        /// </summary>
        public override long GetItemId(int position)
        {
            try
            {
                return items[position].Id;
            }
            catch (System.Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
                return 0;
            }
        }
        
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // A null reference while filling the row, for instance a reception without
            // CustomerInfo, is swallowed without logging, and the remaining fields keep whatever
            // text the recycled row had. Other exceptions are logged and reported.
            try
            {
                var item = items[position];

                var viewHolder = holder as ReceptionViewHolder;
                (holder as ReceptionViewHolder).Id2.Text = item.Id2.ToString();
                viewHolder.Sum.Text = item.Sum.ToString("N0");
                viewHolder.Description.Text = item.Description;
                viewHolder.Date.Text = item.DateSh;
                viewHolder.FullName.Text = item.CustomerInfo.FullName;
                viewHolder.SendStatus.Text = item.ServerSt;
            }
            catch (NullReferenceException) { }
            catch (System.Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        class ReceptionViewHolder : RecyclerView.ViewHolder
        {
            
            public ReceptionViewHolder(View itemView) : base(itemView)
            {
                Id2 = itemView.FindViewById<PersianTextView>(Resource.Id.txtID2);
                Sum = itemView.FindViewById<PersianTextView>(Resource.Id.txtPrice);
                Description = itemView.FindViewById<PersianTextView>(Resource.Id.txtReceptionDesc);
                Date = itemView.FindViewById<PersianTextView>(Resource.Id.txtPDate);
                FullName = itemView.FindViewById<PersianTextView>(Resource.Id.txtCustomerName);
                SendStatus = itemView.FindViewById<PersianTextView>(Resource.Id.txtSendStatus);
                Parent = itemView.FindViewById<CardView>(Resource.Id.ReceptionCard);
            }

            public PersianTextView Id2 { get; }
            public PersianTextView Sum { get; }
            public PersianTextView Description { get; }
            public PersianTextView Date { get; }
            public PersianTextView FullName { get; }
            public PersianTextView SendStatus { get; }
            public CardView Parent { get; }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).
                        Inflate(Resource.Layout.customer_report_row, parent, false);
            
            // The same card is the click target and the view the holder keeps as Parent.
            CardView shortMode = itemView.FindViewById<CardView>(Resource.Id.ReceptionCard);
            shortMode.Click += Parent_Click;
     
            ReceptionViewHolder vh = new ReceptionViewHolder(itemView); 
            return vh;
        }

        private void Parent_Click(object sender, EventArgs e)
        {
            try
            {
                View view = (View)sender;
                // If the card is not bound, the position is -1 and the list lookup throws; the
                // exception is logged and no activity is started.
                int position = recycler.GetChildAdapterPosition(view);
                long id = items[position].Id;
                ClsReception item = items[position];
                Intent intent = new Intent(context, typeof(Activities.ReceptionActivity));
                // The id travels as a string under "ReceptionID". isFinal is the inverse of
                // IsTemp, so a temporary reception opens with isFinal false. isReception is always
                // true from this list.
                intent.PutExtra("ReceptionID", id.ToString());
                intent.PutExtra("isFinal", !item.IsTemp);
                intent.PutExtra("isReception", true);
                context.StartActivity(intent);
            }
            catch (System.Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }
    }
}
