/*
 * Lists the visits of a visitor tour, with started visits newest first, then future visits oldest
 * first; visits with any other status are left out. Tapping a row hands that visit to the hosting
 * VisitorTourActivity through ChangeVisitItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using IXRIVAN.Activities;
using IXRIVAN.DAL;
using IXRIVAN.Enum;
using IXRIVAN.ViewAux;

namespace IXRIVAN.Adapters
{
    internal class VisitHistoryAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Must be a VisitorTourActivity; the click handler casts it and would throw otherwise.
        /// </summary>
        private Android.App.Activity context;
        private List<Visit> items;
        private RecyclerView recycler;
        private class VisitHistoryViewHolder : RecyclerView.ViewHolder
        {
            public VisitHistoryViewHolder(View itemView) : base(itemView)
            {
                AlmightyParent = itemView.FindViewById<LinearLayout>(Resource.Id.espandCard);
                Date = itemView.FindViewById<PersianTextView>(Resource.Id.date);
                Status = itemView.FindViewById<PersianTextView>(Resource.Id.status);
            }

            public LinearLayout AlmightyParent { get; set; }
            public PersianTextView Date { get; set; }
            public PersianTextView Status { get; set; }
        }

        public VisitHistoryAdapter(Android.App.Activity context, IEnumerable<Visit> items, RecyclerView recycler)
        {
            this.context = context;
            // A null sequence throws ArgumentNullException; otherwise the items are copied into a
            // new list before sorting.
            this.items = items?.ToList() ?? throw new ArgumentNullException(nameof(items));
            this.recycler = recycler;
            this.items = CustomSort(this.items);
        }

        public override int ItemCount => items.Count;

        private void AlmightyParent_Click(object sender, EventArgs e)
        {
            var itemView = sender as View;
            // A row that is not currently bound gives -1, and the indexing below would then throw.
            int Position = recycler.GetChildAdapterPosition(itemView);
            VisitorTourActivity mine = (VisitorTourActivity)context;
            mine.ChangeVisitItem(items[Position]);
        }

        /// <summary>
        /// Example: started visits on days 3 and 5, future visits on days 10 and 7, and one visit
        /// with another status give the order started 5, started 3, future 7, future 10, and the
        /// other visit is dropped.
        /// </summary>
        private List<Visit> CustomSort(List<Visit> items)
        {
            var openItem = items.Where(x => x.Status == VisitTourStatus.VisitorStarted);
            var futureItem = items.Where(x => x.Status == VisitTourStatus.FutureVisit);

            var openOrdered = openItem.OrderByDescending(x => x.Date);
            futureItem = futureItem.OrderBy(x => x.Date);
            return openOrdered.Concat(futureItem).ToList();
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            VisitHistoryViewHolder rc = holder as VisitHistoryViewHolder;
            Visit Item = items[position];
            rc.Date.Text = Item.DateSh;
            rc.Status.Text = Item.Status.ToFriendlyShort();
            // Removing the handler before adding it keeps a recycled holder from collecting
            // duplicate subscriptions, so each tap calls ChangeVisitItem once.
            rc.AlmightyParent.Click -= AlmightyParent_Click;
            rc.AlmightyParent.Click += AlmightyParent_Click;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).
                      Inflate(Resource.Layout.simpleVisitHistoryRowForList, parent, false);
            return new VisitHistoryViewHolder(itemView);
        }
    }
}
