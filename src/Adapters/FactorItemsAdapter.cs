/*
 * Shows the line items of the factor held by the hosting activity and lets the user delete rows.
 * The adapter keeps no list of its own. It reads and writes the factor through the activity's
 * IFactor property, so a deletion changes the activity's data directly. Each row's delete button
 * is wired once when the row is created. At click time the row's current position is looked up,
 * the item is removed, the RecyclerView is notified and the fragment is told that the sum changed.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using IXRIVAN.DAL;
using IXRIVAN.Fragments.Factor;
using IXRIVAN.Interfaces;
using IXRIVAN.ViewAux;
using System;

namespace IXRIVAN.Adapters
{
    class FactorItemsAdapter : RecyclerView.Adapter
    {
        private Activity context;
        private FactorExtraFragment frag;
        private RecyclerView recycler;
        public FactorItemsAdapter(Activity context, RecyclerView recycler, FactorExtraFragment frag)
        {
            this.context = context;
            this.recycler = recycler;
            this.frag = frag;
        }

        /// <summary>
        /// The context passed to the constructor must implement IFactor; otherwise the cast yields
        /// null and every access here throws.
        /// </summary>
        private ClsPishFactor Factor
        {
            get
            {
               return (context as IFactor).Factor;
            }
            set
            {
                (context as IFactor).Factor = value;
            }
        }

        public override int ItemCount
        {
            get
            {
                return Factor.Items.Count;
            }
        }

        private void Delete_Click(object sender, EventArgs e)
        {
           
            // The delete ImageView's direct parent is taken as the row view that the RecyclerView
            // holds as a child.
            View row = (sender as View).Parent as View;

            int position = recycler.GetChildAdapterPosition(row);
            // GetChildAdapterPosition returns -1 when the row is not currently bound, for example
            // while its removal is still animating, so a repeated tap is ignored instead of
            // removing another item.
            if (position < 0)
                return;
            Factor.Items.RemoveAt(position);
            NotifyItemRemoved(position);
            // The item is removed before this call, so the fragment recomputes the total without
            // the deleted row.
            frag.OnSumChanged(new EventArgs());
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            FactorItemsViewHolder vHolder = holder as FactorItemsViewHolder;

            ClsPishfactorDetails item = Factor.Items[position];
            vHolder.Name.Text = item.Prd.Name;
            vHolder.OrderCount.Text = item.Quantity.ToString();
            vHolder.TotalPrice.Text = item.RowSum.ToString("N0");
            vHolder.Price.Text = item.Price.ToString("N0");

            // Rows alternate colours: position 0 gets row_odd, position 1 gets row_even, and
            // position 2 gets row_odd again.
            if (position % 2 == 1)
            {
                vHolder.Parent.SetBackgroundColor(new Color(ContextCompat.GetColor(context, Resource.Color.row_even)));
            }
            else
            {
                vHolder.Parent.SetBackgroundColor(new Color(ContextCompat.GetColor(context, Resource.Color.row_odd)));
            }
            vHolder.Delete.SetColorFilter(Android.Graphics.Color.DarkRed);
        }
        private class FactorItemsViewHolder : RecyclerView.ViewHolder
        {
            public FactorItemsViewHolder(View itemView) : base(itemView)
            {
                TotalPrice = itemView.FindViewById<PersianTextView>(Resource.Id.textView1);
                Price = itemView.FindViewById<PersianTextView>(Resource.Id.textView3);
                OrderCount = itemView.FindViewById<PersianTextView>(Resource.Id.textView2);
                Name = itemView.FindViewById<PersianTextView>(Resource.Id.textView4);
                Delete = itemView.FindViewById<ImageView>(Resource.Id.imageView1);
                Parent = itemView.FindViewById<LinearLayout>(Resource.Id.FactorItemRow);

            }
            public PersianTextView TotalPrice { get; set; }
            public PersianTextView Price { get; set; }
            public PersianTextView Name { get; set; }
            public PersianTextView OrderCount { get; set; }
            public ImageView Delete { get; set; }
            public LinearLayout Parent { get; set; }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).
                            Inflate(Resource.Layout.factor_row, parent, false);
            ImageView btnDelete = itemView.FindViewById<ImageView>(Resource.Id.imageView1);

            // The handler is attached here rather than in OnBindViewHolder, so a recycled row
            // never gains a second handler; the position is resolved at click time instead.
            btnDelete.Click += Delete_Click;
            FactorItemsViewHolder vh = new FactorItemsViewHolder(itemView);
            return vh;
        }
    }
}
