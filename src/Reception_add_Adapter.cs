/*
 * Holds a mixed list of ClsReceptionCheck, ClsReceptionNaghd and ClsReceptionHavale objects and
 * shows each one as a price and description row in a RecyclerView. Ids, binding and edits dispatch
 * on each element's exact runtime type. Edit and remove taps go to the hosting activity through
 * its IReception interface, and removal also deletes the element from the list here. Add and
 * EditItem let the caller push new or changed elements back in. When isFinal is true the edit and
 * remove buttons are hidden.
 */
using Android.App;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using IXRIVAN.DAL;
using IXRIVAN.ViewAux;
using System;
using System.Collections.Generic;

namespace IXRIVAN
{
    public class Reception_add_Adapter : RecyclerView.Adapter
    {
        /// <summary>
        /// The caller's list object is kept, not copied, so Add and RemoveAt here change the list
        /// the caller holds.
        /// </summary>
        List<object> items;
        Activity context;
        bool isFinal;
        RecyclerView recycler;
        public Reception_add_Adapter(Activity context, List<object> items, bool isFinal, RecyclerView recycler) : base()
        {
            try
            {
                this.context = context;
                // A null list throws, but the catch below logs the exception and leaves items
                // null; ItemCount then reports 0.
                this.items = items ?? throw new ArgumentNullException(nameof(items));
                this.isFinal = isFinal;
                this.recycler = recycler;
            }
            catch (Exception error)
            {
                Loger.StartLog(error);
            }
        }

        public override long GetItemId(int position)
        {

            try
            {
                // Compares exact types, so a subclass of any of these three falls through to 0
                // like an unknown element.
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
                else
                    return 0;
            }
            catch (Exception error)
            {
                Loger.StartLog(error);

                return 0;
            }
        }

        public override int ItemCount
        {

            get
            {
                if (items != null)
                {
                    return items.Count;
                }
                else
                    return 0;

            }
        }

        private class ReceptionAddViewHolder : RecyclerView.ViewHolder
        {
            public PersianTextView Price { get; set; }

            public PersianTextView Description { get; set; }

            public ImageView Edit { get; set; }

            public ImageView Remove { get; set; }

            public LinearLayout AlmightyParent { get; set; }

            public ReceptionAddViewHolder(View itemView) : base(itemView)
            {
                Price = itemView.FindViewById<PersianTextView>(Resource.Id.list_rec_add_item_price);
                Description = itemView.FindViewById<PersianTextView>(Resource.Id.list_rec_add_item_description);
                Edit = itemView.FindViewById<ImageView>(Resource.Id.list_rec_add_item_edit);
                Remove = itemView.FindViewById<ImageView>(Resource.Id.list_rec_add_item_remove);
                AlmightyParent = itemView.FindViewById<LinearLayout>(Resource.Id.list_rec_add_item_parent);
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            object item = items[position];

            ReceptionAddViewHolder vh = holder as ReceptionAddViewHolder;

            string desc = "";
            decimal price = 0;

            // Elements of any other type show price 0 with a fixed placeholder text.
            if (item.GetType().Equals(typeof(ClsReceptionCheck)))
            {
                price = (item as ClsReceptionCheck).Price;
                desc = (item as ClsReceptionCheck).AutoDesc;
            }
            else if (item.GetType().Equals(typeof(ClsReceptionNaghd)))
            {
                price = (item as ClsReceptionNaghd).Price;
                desc = (item as ClsReceptionNaghd).AutoDesc;
            }
            else if (item.GetType().Equals(typeof(ClsReceptionHavale)))
            {
                price = (item as ClsReceptionHavale).Price;
                desc = (item as ClsReceptionHavale).AutoDesc;
            }
            else
            {
                price = 0;
                desc = "نا مشخص";
            }

            // Alternates row colours by position: rows 0, 2 and 4 get refGray, and rows 1 and 3
            // get refWhite. Both branches set a colour because a recycled holder keeps the
            // previous row's background.
            if (position % 2 == 0)
            {
                vh.AlmightyParent.SetBackgroundColor(new Color(ContextCompat.GetColor(context, Resource.Color.refGray)));
            }
            else
            {
                vh.AlmightyParent.SetBackgroundColor(new Color(ContextCompat.GetColor(context, Resource.Color.refWhite)));
            }

            //Hide edit and remove buttons if final factor
            if (!isFinal)
            {
                // Both states are assigned on every bind, since a recycled holder may still carry
                // the other state.
                vh.Edit.Visibility = ViewStates.Visible;
                vh.Remove.Visibility = ViewStates.Visible;
            }
            else
            {
                vh.Edit.Visibility = ViewStates.Gone;
                vh.Remove.Visibility = ViewStates.Gone;
            }

            //Set Icon's colors
            vh.Edit.SetColorFilter(Color.DarkGreen);
            vh.Remove.SetColorFilter(Color.DarkRed);


            // The -= before += keeps one handler per button on recycled holders, so a single tap
            // edits or removes once.
            vh.Edit.Click -= Edit_Click;
            vh.Edit.Click += Edit_Click;
            vh.Remove.Click -= Remove_Click;
            vh.Remove.Click += Remove_Click;

            vh.Description.Text = desc;
            vh.Price.Text = price.ToString("N0");
        }

        /// <summary>
        /// The button's parent is taken as the row view the RecyclerView holds, because
        /// GetChildAdapterPosition needs that row. NoPosition, returned when the row is no longer
        /// tied to a position, ends the click with no effect.
        /// </summary>
        private void Remove_Click(object sender, EventArgs e)
        {
            var view = (View)sender;
            View parent = (View)view.Parent;

            //original position of item in array
            var pos = recycler.GetChildAdapterPosition(parent);
            // The activity is told first, while items[pos] still holds the element, and the
            // element is removed here afterwards.
            if (pos == RecyclerView.NoPosition) return;

            (context as Interfaces.IReception).RemoveReceptionItem(items[pos]);

            items.RemoveAt(pos);

            // A full refresh rebinds every row, so the alternating colours move to match the new
            // positions.
            NotifyDataSetChanged();
        }

        private void Edit_Click(object sender, EventArgs e)
        {
            var view = (View)sender;
            View parent = (View)view.Parent;

            //original position of item in array
            var pos = recycler.GetChildAdapterPosition(parent);
            // Only the element and its position go to the activity; the list is left unchanged
            // here.
            if (pos == RecyclerView.NoPosition) return;

            (context as Interfaces.IReception).EditReceptionItem(items[pos], pos);
        }

        /// <summary>
        /// Replaces the element at position only when the new one has the same runtime type and the
        /// same Guid. A position at or beyond Count is ignored. Otherwise NotifyItemChanged runs
        /// even if nothing was replaced, which redraws the row with its current element.
        /// </summary>
        public void EditItem(object item, int position)
        {
            if (position >= items.Count)
            {
                return;
            }

            if (item.GetType() == items[position].GetType())
            {

                if (item is ClsReceptionCheck)
                {
                    if ((item as ClsReceptionCheck).Guid == (items[position] as ClsReceptionCheck).Guid)
                    {
                        items[position] = item;
                    }
                }
                else if (item is ClsReceptionHavale)
                {
                    if ((item as ClsReceptionHavale).Guid == (items[position] as ClsReceptionHavale).Guid)
                    {
                        items[position] = item;
                    }
                }
                else if (item is ClsReceptionNaghd)
                {
                    if ((item as ClsReceptionNaghd).Guid == (items[position] as ClsReceptionNaghd).Guid)
                    {
                        items[position] = item;
                    }
                }
            }

            NotifyItemChanged(position);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.list_item_rec_add, parent, false);
            RecyclerView.ViewHolder vh = new ReceptionAddViewHolder(itemView);
            return vh;
        }

        /// <summary>
        /// Appends the element and notifies an insert at the new last index, so a list holding 3
        /// elements gets its new row at position 3.
        /// </summary>
        public void Add(object rec)
        {
            items.Add(rec);
            NotifyItemInserted(items.Count - 1);
        }

    }
}
