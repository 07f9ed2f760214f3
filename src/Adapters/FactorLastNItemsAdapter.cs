/*
 * Lists the most recent factors of one type, showing each factor's customer name and total with
 * alternating row colours. The data is fetched once in the constructor and kept. The adapter never
 * reloads it, so showing newer factors takes a new adapter.
 */
using Android.App;
using Android.Content;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using IXRIVAN.DAL;
using IXRIVAN.ViewAux;
using System.Collections.Generic;

namespace IXRIVAN.Adapters
{
    class FactorLastNItemsAdapter : RecyclerView.Adapter
    {
        List<ClsPishFactor> factorList;
        FactorTypes type;

        public FactorLastNItemsAdapter(FactorTypes type, int lastNCount)
        {
            this.type = type;
            // GetAllTop receives the factor type and the requested count; ItemCount is however
            // many rows it returns.
            factorList = ClsPishFactor.GetAllTop(type, lastNCount);
        }

        public override int ItemCount => factorList.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vholder = holder as FactorLastNItemsViewHolder;

            var item = factorList[position];

            vholder.Name.Text = item.Cus.FullName;
            // "N0" formats the total with group separators and no decimals, e.g. 1234567 shows as
            // 1,234,567 under an English culture.
            vholder.Price.Text = item.Sum.ToString("N0");

            // The colour order is the reverse of FactorItemsAdapter: position 0 gets row_even and
            // position 1 gets row_odd.
            if (position % 2 == 0)
            {
                // The colour is resolved from the row view's own context, because this adapter
                // holds no Activity.
                vholder.Parent.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(vholder.Parent.Context, Resource.Color.row_even)));
            }
            else
            {
                vholder.Parent.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(vholder.Parent.Context, Resource.Color.row_odd)));
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).
                Inflate(Resource.Layout.factor_last_n_row, parent, false);
            return new FactorLastNItemsViewHolder(itemView);
        }

        class FactorLastNItemsViewHolder : RecyclerView.ViewHolder
        {
            public FactorLastNItemsViewHolder(View itemView) : base(itemView)
            {
                Name = itemView.FindViewById<PersianTextView>(Resource.Id.textView4);
                Price = itemView.FindViewById<PersianTextView>(Resource.Id.textView3);
                Parent = itemView.FindViewById<LinearLayout>(Resource.Id.CardView1);
            }

            public PersianTextView Name { get; set; }
            public PersianTextView Price { get; set; }
            public LinearLayout Parent { get; set; }
        }
    }
}
