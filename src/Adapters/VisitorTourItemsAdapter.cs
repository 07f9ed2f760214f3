/*
 * Lists the stops of a visitor tour as numbered rows. Each row shows the customer name looked up
 * in Cache.Customers and a background colour for its visit status. The adapter copies the incoming
 * VisitDet entries into its own list, and ChangeItem replaces one entry and redraws only that row.
 * Tapping a row opens a visit detail dialog unless the tour in Cache.Visits has been closed by an
 * administrator or finished by the visitor.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Firebase.Crash;
using IXRIVAN.Classes;
using IXRIVAN.DAL;
using IXRIVAN.Fragments;
using Java.IO;
using Java.Lang;
using Java.Text;
using Java.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Graphics;
using Android.Support.V4.Widget;
using IXRIVAN.ViewAux;
using Com.Bumptech.Glide;
using IXRIVAN.Enum;

namespace IXRIVAN.Adapters
{
    class VisitorTourItemsAdapter : RecyclerView.Adapter
    {
        private class VisitorTourItemsViewHolder : RecyclerView.ViewHolder
        {
            public VisitorTourItemsViewHolder(View itemView) : base(itemView)
            {
                RowNumber = itemView.FindViewById<PersianTextView>(Resource.Id.RowNumber);
                CustomerName = itemView.FindViewById<PersianTextView>(Resource.Id.CustomerName);
                Parent = itemView.FindViewById<LinearLayout>(Resource.Id.parent);
            }

            public PersianTextView RowNumber { get; set; }
            public PersianTextView CustomerName { get; set; }

            public LinearLayout Parent { get; set; }
        }

        AppCompatActivity context;
        /// <summary>
        /// Private copy made by the constructor; ChangeItem alters it without touching the caller's
        /// collection.
        /// </summary>
        List<VisitDet> items;
        RecyclerView recycler;

        public VisitorTourItemsAdapter(IEnumerable<VisitDet> items, AppCompatActivity context,RecyclerView recycler)
        {
            this.items = items.ToList() ?? throw new ArgumentNullException(nameof(items));
            this.context = context;
            this.recycler = recycler;
        }

        public override int ItemCount
        {
            get
            {
                return items.Count;
            }
        }

        /// <summary>
        /// Replaces the entry at position, which must already exist, and asks the RecyclerView to
        /// rebind just that row, so its status colour is refreshed.
        /// </summary>
        public void ChangeItem(int position,VisitDet item)
        {
            items[position] = item;
            NotifyItemChanged(position);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var h = holder as VisitorTourItemsAdapter.VisitorTourItemsViewHolder;
            VisitDet item = items[position];

            try
            {
                // Rows are numbered from 1, so position 0 shows 1.
                h.RowNumber.Text =  (position+1).ToString();
                // The customer is matched by the detail's HId against cached customer Ids.
                h.CustomerName.Text = Cache.Customers.Where(x => x.Id == item.HId).FirstOrDefault().FullName;
                // Unknown, Future and any unlisted status are yellow, Ordered is dark green,
                // ReturnAgain is orange, and the remaining four statuses, CustomerMoved,
                // CustomerClosed, InventoryFull and Other, are dark red.
                switch ((VisitDetailStatus)item.VisitStatus)
                {
                    case VisitDetailStatus.Unknown:
                       h.Parent.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.yellowColor)));
                        break;
                    case VisitDetailStatus.Future:
                        h.Parent.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.yellowColor)));
                        break;
                    case VisitDetailStatus.Ordered:
                        h.Parent.SetBackgroundColor(Android.Graphics.Color.DarkGreen);
                        break;
                    case VisitDetailStatus.ReturnAgain:
                        h.Parent.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.orangeColor)));
                        break;
                    case VisitDetailStatus.CustomerMoved:
                        h.Parent.SetBackgroundColor(Android.Graphics.Color.DarkRed);
                        break;
                    case VisitDetailStatus.CustomerClosed:
                        h.Parent.SetBackgroundColor(Android.Graphics.Color.DarkRed);
                        break;
                    case VisitDetailStatus.InventoryFull:
                        h.Parent.SetBackgroundColor(Android.Graphics.Color.DarkRed);
                        break;
                    case VisitDetailStatus.Other:
                        h.Parent.SetBackgroundColor(Android.Graphics.Color.DarkRed);
                        break;
                    default:
                        h.Parent.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.yellowColor)));
                        break;
                }
                // Removing the handler before adding it keeps exactly one on a recycled holder;
                // without the removal, each rebind would add another and one tap would open
                // several dialogs.
                h.Parent.Click -= Parent_Click;
                h.Parent.Click += Parent_Click;
            }
            catch (System.Exception ex)
            {
                // Failures while binding are logged and reported, leaving the row partly filled
                // instead of stopping the list.
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }



        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context)
                        .Inflate(Resource.Layout.VisitorTourItemsCell, parent, false);
            VisitorTourItemsAdapter.VisitorTourItemsViewHolder vh = new VisitorTourItemsAdapter.VisitorTourItemsViewHolder(itemView);
            return vh;

        }

        private void Parent_Click(object sender, EventArgs e)
        {
            // The sender is the holder's parent layout, so this lookup works only when that layout
            // is the cell root, the direct child of the RecyclerView.
            var position = recycler.GetChildAdapterPosition((View)sender);
            // First requires the tour to be present in Cache.Visits; its status decides whether
            // details may be opened.
            var visit = Cache.Visits.Where(x => x.Id == items[position].VisitId).First();
            VisitDetailDialogFragment visitDetail = VisitDetailDialogFragment.NewInstance(items[position].VisitId, items[position].HId);

          // Only tours that were not closed by an administrator and not finished by the visitor
          // open the detail dialog; otherwise a long toast message is shown.
          if ( (VisitTourStatus)visit.Status != VisitTourStatus.AdminClosed && (VisitTourStatus)visit.Status != VisitTourStatus.VisitorFinished)
            {
                visitDetail.Show((context as FragmentActivity).SupportFragmentManager, "dialog");
            }
            else
            {
                Toast.MakeText(context,"وضعیت تور بسته شده است",ToastLength.Long).Show();
            }

        }
    }
}
