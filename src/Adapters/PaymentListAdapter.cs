/*
 * Lists payments in a RecyclerView, optionally narrowed when the adapter is constructed to those
 * whose description contains the search text. Each row shows number, sum, description,
 * Persian-calendar date, account name and send status. Tapping a row's card opens
 * ReceptionActivity for that payment, passing its id, whether it is final, its type and a
 * non-reception flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Support.V7.Widget;
using Android.Views;
using Android.App;
using IXRIVAN.Activities;
using Android.Content;
using IXRIVAN.Classes;
using IXRIVAN.DAL;
using IXRIVAN.ViewAux;
using Firebase.Crash;

namespace IXRIVAN.Adapters
{
    class PaymentListAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Starts as an empty list and is reassigned by the constructor. With no search text it is
        /// the caller's own list instance, not a copy.
        /// </summary>
        private readonly List<ClsPayment> items = new List<ClsPayment>();
        private readonly Activity context;
        private readonly RecyclerView recycler;

        class PaymentViewHolder : RecyclerView.ViewHolder
        {
            public PersianTextView Id2 { get; }
            public PersianTextView Sum { get; }
            public PersianTextView Description { get; }
            public PersianTextView Date { get; }
            public PersianTextView FullName { get; }
            public PersianTextView SendStatus { get; }
            public Android.Support.V7.Widget.CardView Parent { get; }

            public PaymentViewHolder(Android.Views.View itemView) : base(itemView)
            {
                Id2 = itemView.FindViewById<PersianTextView>(Resource.Id._id);
                Sum = itemView.FindViewById<PersianTextView>(Resource.Id.price);
                Description = itemView.FindViewById<PersianTextView>(Resource.Id.txtDescription);
                Date = itemView.FindViewById<PersianTextView>(Resource.Id.dateUI);
                FullName = itemView.FindViewById<PersianTextView>(Resource.Id.name);
                SendStatus = itemView.FindViewById<PersianTextView>(Resource.Id.sendstatus);
                Parent = itemView.FindViewById<Android.Support.V7.Widget.CardView>(Resource.Id.espandCard);
                
            }
        }
        /// <summary>
        /// Exceptions during setup are logged and reported instead of thrown.
        /// </summary>
        public PaymentListAdapter(Activity context, List<ClsPayment> items, string searchString, RecyclerView recycler)
            : base()
        {
            try
            {
                this.context = context;
                this.recycler = recycler;
                if (string.IsNullOrEmpty(searchString))
                    this.items = items;
                else
                {
                    this.items = new List<ClsPayment>();
                    // string.Contains is ordinal and case-sensitive; for example, "Rent" does not
                    // match a description containing "rent".
                    foreach (ClsPayment item in items)
                        if (item.Description.Contains(searchString))
                            this.items.Add(item);
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        public override int ItemCount => items.Count;

        /// <summary>
        /// Returns the payment's ID as the stable item id; an out-of-range position is logged and
        /// yields 0.
        /// </summary>
        public override long GetItemId(int position)
        {
            try
            {
                return items[position].ID;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
                return 0;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                ClsPayment Item = items[position];
                PaymentViewHolder rc = holder as PaymentViewHolder;
                (holder as PaymentViewHolder).Id2.Text = Item.Id2.ToString();
                rc.Sum.Text = Item.Sum.ToString("N0");
                rc.Description.Text = Item.Description;
                // The stored date is turned into Persian-calendar text through the app's
                // PersianCalendar class.
                rc.Date.Text = new PersianCalendar(Item.Date).ToString();
                rc.FullName.Text = Item.Hesab.Name;
                rc.SendStatus.Text = Item.ServerSt;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }

        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).
                      Inflate(Resource.Layout.simpleRowForList, parent, false);
            // The handler is attached once for each inflated row; the tapped payment is found by
            // position at click time.
            itemView.FindViewById<Android.Support.V7.Widget.CardView>(Resource.Id.espandCard).Click += Parent_Click;

            return new PaymentViewHolder(itemView);

        }

        /// <summary>
        /// GetChildAdapterPosition expects a direct child of the RecyclerView, so the card has to
        /// be the row's root view. A -1 position makes the indexing throw, and the catch logs it.
        /// </summary>
        void Parent_Click(object sender, EventArgs e)
        {
            try
            {
                var itemView = sender as View;
                int Position = recycler.GetChildAdapterPosition(itemView);
                var Item = items[Position];
                long ID = Item.ID;

                Intent backToReception = new Intent(context, typeof(ReceptionActivity));
                // The long ID is narrowed to int for the extra that ReceptionActivity reads.
                backToReception.PutExtra("PaymentID", (int)ID);
                // isFinal is the opposite of IsTemporary.
                backToReception.PutExtra("isFinal", !Item.IsTemporary);
                backToReception.PutExtra("paymentType", (int)Item.Type);
                backToReception.PutExtra("isReception", false);
                context.StartActivity(backToReception);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }
    }
}
