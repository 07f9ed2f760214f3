/*
 * Lists a mix of six record classes (ClsReceptionCheck, ClsReceptionNaghd, ClsReceptionHavale,
 * ClsPaymentCheckSh, ClsPaymentNaghd, ClsPaymentHavale) in a RecyclerView. Each class is told
 * apart by an exact runtime type test before its Id, Price and description are read. The edit and
 * delete icons in each row hand the tapped record to the hosting activity through IReception.
 * Edited records come back through EditItem and new ones through Add. When isFinal is true the
 * icons are hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Firebase.Crash;
using IXRIVAN.DAL;
using IXRIVAN.Interfaces;
using IXRIVAN.ViewAux;

namespace IXRIVAN
{
    public class ReceptionAddAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Must implement IReception; the click handlers cast it and would throw
        /// InvalidCastException otherwise.
        /// </summary>
        Activity context;
        bool isFinal;
        /// <summary>
        /// This is the caller's own list, not a copy, so Add and removals also change the caller's
        /// list.
        /// </summary>
        List<Object> items;
        RecyclerView recycler;
        public ReceptionAddAdapter(Activity context, List<Object> items, bool isFinal ,RecyclerView recycler)
        {
            try
            {
                this.context = context;
                // A null list throws here, but the catch below handles it and leaves items null,
                // so ItemCount then reports 0.
                this.items = items ?? throw new ArgumentNullException(nameof(items));
                this.isFinal = isFinal;
                this.recycler = recycler;
            }
            catch (Exception v)
            {
                Loger.StartLog(v, "");
                FirebaseCrash.Report(v);
            }
        }

        public override int ItemCount
        {
            get
            {
                if (items != null) return items.Count;
                return 0;
            }
        }

        public void Add(object rec)
        {
            items.Add(rec);
            // Notifies only the new last index: with 4 items, the record lands at index 4 and only
            // that row is bound.
            NotifyItemInserted(items.Count - 1);
        }
        private void Edit_Click(object sender, EventArgs e)
        {
            // The sender is the edit icon, and its Parent is the view whose adapter position is
            // looked up. NoPosition means that view has no current adapter position, so the tap is
            // ignored.
            Android.Views.View item = (Android.Views.View)((Android.Views.View)sender).Parent;
            int position = recycler.GetChildAdapterPosition(item);
            if (position == RecyclerView.NoPosition) return;
            ((IReception)context).EditReceptionItem(items[position], position);
            
        }

        /// <summary>
        /// The stored record is replaced only when the new one has the same runtime type and Guid
        /// as the record at that position. On a mismatch the old record stays, but
        /// NotifyItemChanged still rebinds the row. A position at or past the end returns with no
        /// notification.
        /// </summary>
        public void EditItem(object item , int position)
        {
            if (position >= items.Count) return;
            if (item.GetType() == items[position].GetType())
            {
                if (item is ClsReceptionCheck)
                {

                    if ((item as ClsReceptionCheck).Guid == (items[position] as ClsReceptionCheck).Guid)
                        items[position] = item;

                }
                else if (item is ClsReceptionHavale)
                {
                    if ((item as ClsReceptionHavale).Guid == (items[position] as ClsReceptionHavale).Guid)
                        items[position] = item;
                }
                else if (item is ClsReceptionNaghd)
                {
                    if ((item as ClsReceptionNaghd).Guid == (items[position] as ClsReceptionNaghd).Guid)
                        items[position] = item;
                }
                else if (item is ClsPaymentCheckSh)
                {
                    if ((item as ClsPaymentCheckSh).Guid == (items[position] as ClsPaymentCheckSh).Guid)
                        items[position] = item;
                }
                else if (item is ClsPaymentNaghd)
                {
                    if ((item as ClsPaymentNaghd).Guid == (items[position] as ClsPaymentNaghd).Guid)
                        items[position] = item;
                }
                else if (item is ClsPaymentHavale)
                {
                    if ((item as ClsPaymentHavale).Guid == (items[position] as ClsPaymentHavale).Guid)
                        items[position] = item;
                }
            }
            NotifyItemChanged(position);
        }

        /// <summary>
        /// Matches exact runtime types, so a subclass of these records returns 0, as do unknown
        /// types and an out-of-range position.
        /// </summary>
        public override long GetItemId(int position)
        {
            try
            {
                if (items[position].GetType().Equals(typeof(ClsReceptionCheck)))
                {
                    return (items[position] as ClsReceptionCheck).Id;
                }
                else if (items[position].GetType().Equals(typeof(ClsReceptionNaghd)))
                {
                    return (items[position] as ClsReceptionNaghd).Id;
                }
                else if (items[position].GetType().Equals(typeof(ClsReceptionHavale)))
                {
                    return (items[position] as ClsReceptionHavale).Id;
                }
                else if (items[position].GetType().Equals(typeof(ClsPaymentCheckSh)))
                {
                    return (items[position] as ClsPaymentCheckSh).Id;
                }
                else if (items[position].GetType().Equals(typeof(ClsPaymentHavale)))
                {
                    return (items[position] as ClsPaymentHavale).Id;
                }
                else if (items[position].GetType().Equals(typeof(ClsPaymentNaghd)))
                {
                    return (items[position] as ClsPaymentNaghd).Id;
                }

                return 0;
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

            var item = items[position];

            var vh = holder as ReceptionAddViewHolder;

            // Reception classes read AutoDesc and payment classes read AutoDescription. Any other
            // type shows a zero price with a fixed placeholder label.
            var descr = "";
            var price = new decimal();
            if (item.GetType().Equals(typeof(ClsReceptionCheck)))
            {
                price = ((ClsReceptionCheck)item).Price;
                descr = ((ClsReceptionCheck)item).AutoDesc;
            }
            else if (item.GetType().Equals(typeof(ClsReceptionNaghd)))
            {
                price = ((ClsReceptionNaghd)item).Price;
                descr = ((ClsReceptionNaghd)item).AutoDesc;
            }
            else if (item.GetType().Equals(typeof(ClsReceptionHavale)))
            {
                price = ((ClsReceptionHavale)item).Price;
                descr = ((ClsReceptionHavale)item).AutoDesc;
            }
            else if (item.GetType().Equals(typeof(ClsPaymentCheckSh)))
            {
                price = ((ClsPaymentCheckSh)item).Price;
                descr = ((ClsPaymentCheckSh)item).AutoDescription;
            }
            else if (item.GetType().Equals(typeof(ClsPaymentHavale)))
            {
                price = ((ClsPaymentHavale)item).Price;
                descr = ((ClsPaymentHavale)item).AutoDescription;
            }
            else if (item.GetType().Equals(typeof(ClsPaymentNaghd)))
            {
                price = ((ClsPaymentNaghd)item).Price;
                descr = ((ClsPaymentNaghd)item).AutoDescription;

            }
            else
            {
                price = new decimal();
                descr = "نا مشخص";


            }

            // Stripes alternate by position: index 0 uses RowOdd and index 1 uses RowEven. Because
            // the color depends on position, rows must be rebound whenever positions shift.
            if (position % 2 == 0)
                vh.AlmightyParent.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.RowOdd)));
            else
                vh.AlmightyParent.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.RowEven)));

            // Visibility is set in both branches because a recycled row may still carry the
            // previous state.
            if (!isFinal)
            {
                vh.Edit.Visibility = Android.Views.ViewStates.Visible;
                vh.Remove.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                vh.Edit.Visibility = Android.Views.ViewStates.Gone;
                vh.Remove.Visibility = Android.Views.ViewStates.Gone;
            }

            // Tints are applied again on every bind: green for edit, red for delete.
            vh.Edit.SetColorFilter(Android.Graphics.Color.DarkGreen);
            vh.Remove.SetColorFilter(Android.Graphics.Color.DarkRed);


            vh.Description.Text = descr;
            // N0 adds group separators and rounds away the fraction: 1234567.6 becomes 1,234,568
            // under a culture that groups with commas.
            vh.Price.Text = price.ToString("N0");
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(Android.Views.ViewGroup parent, int viewType)
        {
            Android.Views.View layout = Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ReceptionAddRow, parent, false);
            Android.Widget.ImageView l1 = layout.FindViewById<Android.Widget.ImageView>(Resource.Id.reception_edit);
            Android.Widget.ImageView l2 = layout.FindViewById<Android.Widget.ImageView>(Resource.Id.reception_item_delete);

            // Handlers are attached once per created holder. The target record is found from the
            // row's position at tap time, so recycled holders stay correct without re-attaching.
            l1.Click += Edit_Click;
            l2.Click += Remove_Click;
            return new ReceptionAddViewHolder(layout);
        }

        private void Remove_Click(object sender, EventArgs e)
        {
            Android.Views.View item = (Android.Views.View)((Android.Views.View)sender).Parent;

            int position = recycler.GetChildAdapterPosition(item);
            if (position == RecyclerView.NoPosition) return;
            ((IReception)context).RemoveReceptionItem(items[position]);
            // The activity has already been handed the record by this point. NotifyDataSetChanged
            // then rebinds every visible row, which recomputes the stripe colors of the rows that
            // moved up one position.
            items.RemoveAt(position);
            NotifyDataSetChanged();

        }

        /// <summary>
        /// Looks up the row's views once at creation so that binding does not repeat the
        /// FindViewById calls.
        /// </summary>
        private class ReceptionAddViewHolder : RecyclerView.ViewHolder
        {
            public PersianTextView Price { get; set; }
            public PersianTextView Description { get; set; }
            public Android.Widget.ImageView Edit { get; set; }
            public Android.Widget.ImageView Remove { get; set; }
            public Android.Widget.LinearLayout AlmightyParent { get; set; }

            public ReceptionAddViewHolder(Android.Views.View itemView) : base(itemView)
            {
                Price = itemView.FindViewById<PersianTextView>(Resource.Id.reception_row_price);
                Description = itemView.FindViewById<PersianTextView>(Resource.Id.reception_row_description);
                Edit = itemView.FindViewById<Android.Widget.ImageView>(Resource.Id.reception_edit);
                Remove = itemView.FindViewById<Android.Widget.ImageView>(Resource.Id.reception_item_delete);
                AlmightyParent = itemView.FindViewById<Android.Widget.LinearLayout>(Resource.Id.row_alminghty_parentLayout);

            }
        }
    }
}
