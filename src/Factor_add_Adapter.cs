/*
 * Shows an invoice's lines in a ListView for Factor_Items_Activity. Each row shows the product's
 * name and code built from the product id, a quantity, price, discount and row-sum summary, the
 * line description and a red delete icon. A delete removes the row's index from both the invoice
 * read through context.Factor and this adapter's list, then writes the invoice back and refreshes
 * the list. So the two lists must hold the same lines in the same order.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using Android.App;
using IXRIVAN.ViewAux;
using Android.Content;
using Android.Support.V4.App;
using Android.Views;
using Android.Graphics;
using IXRIVAN.DAL;
using IXRIVAN.Activities;
using Android.Support.V7.Widget;
using Android.OS;
namespace IXRIVAN
{
    class Factor_add_Adapter : BaseAdapter<ClsPishfactorDetails>
    {
        List<ClsPishfactorDetails> items;
         Factor_Items_Activity context;
        ListView parent;
        public Factor_add_Adapter(Factor_Items_Activity context, List<ClsPishfactorDetails> items, ListView parent)
            : base()
        {
            try
            {
                this.context = context;
                this.items = items;
                this.parent = parent;
            }
            catch (System.Exception ex)
            {
                DAL.Loger.StartLog(ex);
            }



        }
        /// <summary>
        /// Returns the line's Id; an out-of-range position is logged and gives 0.
        /// </summary>
        public override long GetItemId(int position)
        {
            try
            {
                return items[position].Id;
            }
            catch (System.Exception ex)
            {
                DAL.Loger.StartLog(ex);
                return 0;
            }
        }
         
        public override ClsPishfactorDetails this[int position]
        {
            get
            {
                try
                {
                    return items[position];
                }
                catch (System.Exception ex)
                {
                    DAL.Loger.StartLog(ex);
                    return new ClsPishfactorDetails();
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
                catch (System.Exception ex)
                {
                    DAL.Loger.StartLog(ex);
                    return 0;
                }
            }
        }

        /// <summary>
        /// Rows are recycled through a holder kept in the view's Tag; any failure is logged and
        /// null is returned.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                ClsPishfactorDetails item = items[position];
                View view = convertView;
                
                FactorAddViewHolder holder;
                if (view == null)
                {
                    view = context.LayoutInflater.Inflate(IXRIVAN.Resource.Layout.factor_add_grid_item, null);
                    holder = new FactorAddViewHolder(view);
                    view.Tag = holder;
                }
                else
                    holder = view.Tag as FactorAddViewHolder;

                ClsProducts product = new ClsProducts(item.ProductId);
                // Builds "quantity*price[-discount]=sum", with the quantity's decimal point turned
                // into "/" and amounts formatted N0. Under a culture with "." decimals and ","
                // grouping, quantity 2.5, price 12000, discount 500 and sum 29500 give
                // "2/5*12,000-500=29,500". A zero discount drops the middle part.
                string qtyPriceDisc = item.Quantity.ToString().Replace(".", "/") + "*" + item.Price.ToString("N0");
                if (item.Discount > 0)
                    qtyPriceDisc += "-" + item.Discount.ToString("N0");

                qtyPriceDisc += "=" + item.RowSum.ToString("N0");



                holder.Name.Text = product.Name;
                holder.Code.Text =  product.IdProducts;
                holder.UnitPrice.Text = qtyPriceDisc;
                holder.Description.Text = item.Description;
                holder.Delete.SetColorFilter(Color.Red);

                // Removing before adding leaves exactly one handler on an icon whose view is
                // reused.
                holder.Delete.Click -=(Delete_Click);
                holder.Delete.Click += Delete_Click;
                return view;
            }
            catch (System.Exception ex)
            {
                DAL.Loger.StartLog(ex);
                return null;
            }
        }
        private void Delete_Click(object sender, EventArgs e)
        {
            // The position is found from the clicked icon's place in the ListView; a position
            // outside either list makes RemoveAt throw, and this handler does not catch it.
            int position = parent.GetPositionForView((View)sender);
            ClsPishFactor temp = context.Factor;
            temp.Items.RemoveAt(position);
            items.RemoveAt(position);

            context.Factor = temp;
            NotifyDataSetChanged();

            parent.InvalidateViews();

        }

        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in View.Tag.
        /// </summary>
        private class FactorAddViewHolder : Java.Lang.Object
        {
            public PersianTextView Name { get; set; }
            public PersianTextView Code { get; set; }
            public PersianTextView UnitPrice { get; set; }
            public PersianTextView Description { get; set; }
            public ImageView Delete { get; set; }

            public FactorAddViewHolder(View view)
            {
                Name = view.FindViewById<PersianTextView>(Resource.Id.xuse0pp3nx);
                Code = view.FindViewById<PersianTextView>(Resource.Id.xuse0pp40);
                UnitPrice = view.FindViewById<PersianTextView>(Resource.Id.xuse0pp42);
                Description = view.FindViewById<PersianTextView>(Resource.Id.xuse0pp43);
                Delete = view.FindViewById<ImageView>(Resource.Id.xuse0pp3l);
            }
        }
    }
}
