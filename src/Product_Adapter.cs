/*
 * A list adapter that shows products in an Android list. The constructor can drop restricted
 * products, then sorts the rest by a stored preference. It keeps the sorted list as both Items,
 * which rows and counts read, and originalList, which the lazily built ProductFilter starts from.
 * GetView reuses rows through a view holder and loads each image with Picasso. Tapping an image
 * raises click with the product Id held in the image's tag. Most members catch exceptions, log
 * them through Loger and return a neutral value.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using IXRIVAN.DAL;
using Java.Lang;

using System.Data;
using Square.Picasso;
using IXRIVAN.Classes;
using Android.Support.V7.Widget;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRIVAN
{
    class Product_Adapter : BaseAdapter<ClsProducts>, IFilterable, IProductAdapter
    {
        Activity context;

        #region Properties
        public List<ClsProducts> Items { get; set; }
        #endregion

        #region Constructors
        public Product_Adapter(Activity context, List<ClsProducts> items)
        {

            // If anything here throws, Items and originalList stay null. Count then logs the
            // NullReferenceException and reports 0 rows.
            try
            {
                this.context = context;
                // The inner join also drops products whose IdGroup has no entry in
                // Cache.ProductGroups. A group Id listed twice yields that product twice. After
                // the join, a product is hidden if its own name or its group's name contains "#".
                if (Information.Dastrasi_KalaBekhosos == false)
                {
                    items = items.Join(IXRIVAN.DAL.Cache.ProductGroups,
                        e => e.IdGroup,
                        grp => grp.Id,
                        (e, grp) => new { e = e, grp = grp }
                        )
                        .Where(c => !c.grp.Name.Contains("#") && !c.e.Name.Contains("#"))
                        .Select(c => c.e).ToList();
                }

                // Both references point to the same sorted list here; a filter is expected to
                // replace Items and leave originalList as the source.
                this.originalList = this.Items = Sort(items).ToList();
            }
            catch (System.Exception ex)
            {

                Loger.StartLog(ex);
            }
        }
        /// <summary>
        /// A non-empty search text is applied through the product filter; an empty one lists all products.
        /// </summary>
        public Product_Adapter(Activity context, List<ClsProducts> items, string searchString) : this(context, items)
        {
            // Runs after the chained constructor, so originalList is already set when the Filter
            // getter first builds the ProductFilter.
            if (!string.IsNullOrEmpty(searchString))
                Filter.InvokeFilter(searchString);
        }
        #endregion

        #region Events
        /// <summary>
        /// Handlers receive the product Id and the ImageView that was tapped.
        /// </summary>
        public delegate void ClickEventHandler(int PRDID, ImageView IMG);
        public event ClickEventHandler click;


        /// <summary>
        /// Does nothing when no handler is attached. An exception thrown by a handler is logged
        /// here and not passed on to the view's click dispatch.
        /// </summary>
        protected virtual void OnClick(int PRDID, ImageView IMG)
        {
            try
            {


                if (click != null)
                {
                    click(PRDID, IMG);
                }
            }
            catch (System.Exception ex)
            {

                Loger.StartLog(ex);
            }
        }
        private void img_click(object sender, EventArgs ea)
        {
            try
            {
                var img = (ImageView)sender;
                int ID = 0;
                // Reads the tag GetView stores under the image's own view Id. A non-numeric tag
                // leaves ID at 0. A null tag throws on ToString, which is logged, and no click
                // event is raised.
                int.TryParse(img.GetTag(img.Id).ToString(), out ID);

                OnClick(ID, img);

            }
            catch (System.Exception ex)
            {

                Loger.StartLog(ex);
            }
        }
        #endregion

        #region overrides
        /// <summary>
        /// An out-of-range position is logged and reported as Id 0.
        /// </summary>
        public override long GetItemId(int position)
        {
            try
            {


                return Items[position].Id;
            }
            catch (System.Exception ex)
            {

                Loger.StartLog(ex);

                return 0;
            }
        }

        /// <summary>
        /// On a bad position this returns a new, empty ClsProducts rather than null.
        /// </summary>
        public override ClsProducts this[int position]
        {
            get
            {
                try
                {


                    return Items[position];
                }
                catch (System.Exception ex)
                {

                    Loger.StartLog(ex);
                    return new ClsProducts();
                }

            }
        }

        public override int Count
        {
            get
            {
                try
                {


                    return Items.Count;
                }
                catch (System.Exception ex)
                {

                    Loger.StartLog(ex);
                    return 0;
                }
            }
        }
        #endregion

        #region Filters
        /// <summary>
        /// originalList is the unfiltered source handed to ProductFilter. The filter is created on
        /// first access to Filter and the same instance is reused afterwards.
        /// </summary>
        List<ClsProducts> originalList;
        ProductFilter filter;
        public Android.Widget.Filter Filter
        {
            get
            {
                if (filter == null)
                {
                    filter = new ProductFilter(this, originalList, context);
                }
                return filter;
            }
        }

        /// <summary>
        /// The order comes from the "productSort" preference (NameAsc when unset), as in the other
        /// product adapters; a value matching no case keeps the given order.
        /// </summary>
        public IEnumerable<ClsProducts> Sort(IEnumerable<ClsProducts> items)
        {
            // The order is read from the shared preference "productSort" in the "ixrivan.ixrivan"
            // file on each call. The result is a lazy LINQ ordering; the constructor materialises
            // it with ToList. OrderBy is stable, so two products with the same name keep their
            // incoming order.
            switch ((Enum.ProductSort)context.GetSharedPreferences("ixrivan.ixrivan", FileCreationMode.Private).GetInt("productSort", (int)Enum.ProductSort.NameAsc))
            {
                case Enum.ProductSort.NameAsc: return items.OrderBy(x => x.Name);
                case Enum.ProductSort.NameDesc: return items.OrderByDescending(x => x.Name);
                case Enum.ProductSort.CodeAsc: return items.OrderBy(x => x.GetIdProduct());
                case Enum.ProductSort.CodeDesc: return items.OrderByDescending(x => x.GetIdProduct());
                case Enum.ProductSort.PriceAsc: return items.OrderBy(x => x.GetDefaultPrice());
                case Enum.ProductSort.PriceDesc: return items.OrderByDescending(x => x.GetDefaultPrice());
                case Enum.ProductSort.InventoryAsc: return items.OrderBy(x => x.Amount);
                case Enum.ProductSort.InventoryDesc: return items.OrderByDescending(x => x.Amount);
                default: return items;
            }
        }

        /// <summary>
        /// Rows show PriceInList, so the price level changes nothing here.
        /// </summary>
        public void ChangePriceLevel(Enum.ProductPriceLevel level)
        {
        }
        #endregion

        #region GetView
        int _Position = 0;
        /// <summary>
        /// step records how far the method got, so a logged exception shows which stage failed for
        /// which position.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ProductsViewHolder view;
            int step = 0;
            try
            {
                step = 1;
                _Position = position;

                step = 2;
                ClsProducts item = Items[position];
                step = 3;
                View v = convertView;
                step = 4;
                // Only a newly inflated row gets a view holder and a Click handler. A recycled row
                // keeps the handler it already has, so a row never raises click twice.
                if (v == null)
                {
                    view = new ProductsViewHolder();
                    step = 5;
                    v = context.LayoutInflater.Inflate(Resource.Layout.product_list, null);
                    step = 6;
                    view.Image = v.FindViewById<ImageView>(Resource.Id.product_list_image);
                    step = 7;
                    view.Image.Click += img_click;
                    step = 8;
                    view.Name = v.FindViewById<TextView>(Resource.Id.product_list_name);
                    view.Code = v.FindViewById<TextView>(Resource.Id.product_list_code);
                    view.Price = v.FindViewById<TextView>(Resource.Id.product_list_price);
                    view.Mojodi = v.FindViewById<TextView>(Resource.Id.product_list_mojodi);
                    view.Description = v.FindViewById<TextView>(Resource.Id.product_list_description);
                    v.Tag = view;

                }
                else
                {
                    // A recycled row gets its holder back from Tag instead of searching the layout
                    // again.
                    view = v.Tag as ProductsViewHolder;
                }
                step = 9;
                view.Name.Text = item.Name;
                step = 10;
                view.Code.Text = item.IdProducts;
                step = 11;
                view.Price.Text = item.PriceInList;
                step = 12;
                view.Mojodi.Text = item.AmountInList;
                step = 13;
                view.Description.Text = item.DescriptionForList;
                step = 14;

                step = 15;

                var ImageWidth = Info.Screen.Width / 4;
                step = 16;
                // This stores the current item's Id on the image, replacing the Id of whatever
                // product the recycled row showed before. img_click reads it back.
                view.Image.SetTag(view.Image.Id, item.Id.ToString());
                step = 17;
                
                step = 18;
                
                if (!string.IsNullOrEmpty(item.WebImage))
                {
                    Picasso.With(context)
                    .Load(item.WebImage)
                    .Into(view.Image);
                }
                else
                {
                    // Loading a null Uri into the view cancels any pending Picasso load for it and
                    // clears the image. Without this, a recycled row could keep or later receive
                    // the previous product's picture.
                    Picasso.With(context)
                    .Load((global::Android.Net.Uri)null)
                    .Into(view.Image);
                }
                step = 19;

                return v;

            }
            catch (System.Exception ex)
            {
                // The log entry includes the last step reached and the position. The list then
                // gets null for this row.
                Loger.StartLog(ex, "Line:" + step + "/Position:" + position);
                return null;
            }



        }
        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in View.Tag and read back on
        /// recycling.
        /// </summary>
        class ProductsViewHolder : Java.Lang.Object
        {
            public TextView Description { get; set; }
            public TextView Mojodi { get; set; }
            public TextView Code { get; set; }
            public TextView Price { get; set; }
            public TextView Name { get; set; }
            public ImageView Image { get; set; }

        }




        #endregion


    }
}
