/*
 * Shows the most recent receptions, with the highest Id first, listing each customer's name and
 * sum on rows whose background colors alternate.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using IXRIVAN.DAL;
using IXRIVAN.ViewAux;

namespace IXRIVAN.Adapters
{
    internal class ReceptionLastNItemsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Filled once in the constructor; later receptions do not show until a new adapter is
        /// created.
        /// </summary>
        private List<ClsReception> receptionList;
        private FactorTypes type;

        public ReceptionLastNItemsAdapter(int lastNCount)
        {
            // Loads every reception, orders them by Id from high to low and keeps the first
            // lastNCount. For Ids 1 to 10 and a count of 3 this gives 10, 9, 8; a count of zero or
            // less gives an empty list.
            receptionList = ClsReception.GetAll().OrderByDescending(x => x.Id).Take(lastNCount).ToList();
        }

        public override int ItemCount => receptionList.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ReceptionLastNItemsViewHolder rc = holder as ReceptionLastNItemsViewHolder;
            ClsReception Item = receptionList[position];
            rc.Name.Text = Item.Cus.FullName;
            rc.Price.Text = Item.Sum.ToString("N0");

            // The color is set on every bind because holders are recycled: positions 0, 2, 4 get
            // listColor_odd and positions 1, 3 get listColor_even.
            if (position % 2 == 0)
                rc.Parent.SetBackgroundColor(new Color(ContextCompat.GetColor(rc.Parent.Context, Resource.Color.listColor_odd)));
            else
                rc.Parent.SetBackgroundColor(new Color(ContextCompat.GetColor(rc.Parent.Context, Resource.Color.listColor_even)));
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // No click handlers are attached, so the rows are display only.
            var itemView = LayoutInflater.From(parent.Context).
                      Inflate(Resource.Layout.lastitemsrow, parent, false);
            return new ReceptionLastNItemsViewHolder(itemView);
        }

        private class ReceptionLastNItemsViewHolder : RecyclerView.ViewHolder
        {
            public PersianTextView Name { get; set; }
            public PersianTextView Price { get; set; }
            public LinearLayout Parent { get; set; }

            public ReceptionLastNItemsViewHolder(View itemView) : base(itemView)
            {
                Name = itemView.FindViewById<PersianTextView>(Resource.Id.name);
                Price = itemView.FindViewById<PersianTextView>(Resource.Id._id);
                Parent = itemView.FindViewById<LinearLayout>(Resource.Id.espandCard);
                
            }
        }
    }
}
