/*
 * Supplies product rows to an Android list view and turns taps on a row's image into a click event
 * carrying that product's Id. The constructor may drop products, then stores the result as both
 * Items and originalList. GetView binds a product's text and image into a row that is either newly
 * inflated or recycled, and tags the image with the product Id that img_click later reads back.
 * The Filter property is created on first use from originalList and then reused. Most members
 * catch exceptions, log them with Loger, report them to FirebaseCrash and return a fallback value.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using System;
using System.Collections.Generic;
using IXRIVAN.DAL;
using System.Linq;
using IXRIVAN.Classes;
using IXRIVAN.Info;
using Firebase.Crash;
using Square.Picasso;
using Android.Content;
using Android.Net;

namespace IXRIVAN
{
    //#1 First we create an array adapter
    class ProductAdapter : BaseAdapter<ClsProducts>, IFilterable, IProductAdapter
    {
        #region FIELD
        /// <summary>
        /// Subscribers get the product Id parsed from the tapped image's tag, plus the ImageView
        /// itself.
        /// </summary>
        public delegate void ClickEventHandler(int PRDID, ImageView IMG);

        /// <summary>
        /// Mohget Activity
        /// </summary>
        readonly Activity context;

        /// <summary>
        /// Stays null until Filter is first read, then holds that one instance for later reads.
        /// </summary>
        private ProductFilter filter;

        /// <summary>
        /// Holds the same list object as Items at construction; reassigning Items later does not
        /// change it.
        /// </summary>
        private readonly List<ClsProducts> originalList;

        #endregion

        #region PROPERTY

        public List<ClsProducts> Items { get; set; }

        #endregion

        #region EVENT

        public event ClickEventHandler click;

        /// <summary>
        /// Exceptions thrown by subscribers are caught here, so a failing handler is logged and
        /// reported instead of escaping the view's click dispatch.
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
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        private void img_click(object sender, EventArgs ea)
        {
            try
            {
                var img = (ImageView)sender;
                // GetView stores the tag under the image's own Id as the key; a value that does
                // not parse leaves id at 0, and the event still fires with 0.
                Int32.TryParse(img.GetTag(img.Id).ToString(), out int id);
                OnClick(id, img);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }
        #endregion

        #region Ctor
        public ProductAdapter(Activity context, List<ClsProducts> items)
        {
            try
            {
                this.context = context;
                // When the flag is false, products are kept only if neither their own name nor
                // their group's name contains "#". The inner join also drops products whose
                // IdGroup matches no cached group, and a product matching several cached groups
                // with that Id appears once per match.
                if (!Information.Dastrasi_KalaBekhosos)
                    items = (from e in items
                                join grp in Cache.ProductGroups on e.IdGroup equals grp.Id
                                select new
                                {
                                    e,
                                    grp
                                } into c
                                where !c.grp.Name.Contains("#") && !c.e.Name.Contains("#")
                                select c.e).ToList();
                // If the constructor throws before this point, both lists stay null, and Count
                // then falls back to 0 through its catch.
                originalList = Items = items;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }
        #endregion

        public override long GetItemId(int position)
        {
            try
            {
                return Items[position].Id;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
                // An out-of-range position gives 0 instead of an exception.
                return 0;
            }
        }

        public override ClsProducts this[int position]
        {
            get
            {
                try
                {
                    return Items[position];
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
                    // A failed lookup yields a new, empty product rather than null.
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
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
                    return 0;
                }
            }
        }

        public Filter Filter
        {
            get
            {
                if (this.filter == null)
                {
                    // The filter gets originalList rather than whatever Items holds when Filter is
                    // first read.
                    this.filter = new ProductFilter(this, this.originalList, this.context);
                }
                return this.filter;
            }
        }

        /// <summary>
        /// Keeps the order the products were given in, as Product_Adapter does.
        /// </summary>
        public IEnumerable<ClsProducts> Sort(IEnumerable<ClsProducts> items)
        {
            return items;
        }

        /// <summary>
        /// Rows show PriceInList, so the price level changes nothing here.
        /// </summary>
        public void ChangePriceLevel(Enum.ProductPriceLevel level)
        {
        }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Records the last step reached, so the log shows where a row failed; for example,
            // "Line:8/Position:3" means a failure after the click hookup while binding row 3.
            int line = 0;
            try
            {
                line = 1;
                line = 2;
                ClsProducts item = Items[position];
                line = 3;

                View view = convertView;
                line = 4;
                ProductsViewHolder holder = null;

                // A new row is inflated once and its child views are cached in a holder kept in
                // Tag. A recycled row reuses that holder, so FindViewById and the Click
                // subscription run once per row view, not once per bind.
                if (view == null)
                {
                    holder = new ProductsViewHolder();
                    line = 5;

                    view = context.LayoutInflater.Inflate(Resource.Layout.productrow, null);
                    line = 6;

                    holder.Image = view.FindViewById<ImageView>(Resource.Id.image);
                    line = 7;
                    holder.Image.Click += img_click;
                    line = 8;
                    holder.Name = view.FindViewById<TextView>(Resource.Id.TV_ProductName);
                    holder.Code = view.FindViewById<TextView>(Resource.Id.TV_ProductCode);
                    holder.Price = view.FindViewById<TextView>(Resource.Id.TV_ProductPrice);
                    holder.Mojodi = view.FindViewById<TextView>(Resource.Id.TV_ProductMandeInListUI);
                    holder.Description = view.FindViewById<TextView>(Resource.Id.TV_ProductDescriptionUI);
                    view.Tag = holder;
                }
                else
                {
                    holder = view.Tag as ProductsViewHolder;
                }

                line = 9;
                holder.Name.Text = item.Name;
                line = 10;
                holder.Code.Text = item.IdProducts;
                line = 11;
                holder.Price.Text = item.PriceInList;
                line = 12;
                holder.Mojodi.Text = item.AmountInList;
                line = 13;
                holder.Description.Text = item.DescriptionForList;
                line = 14;

                line = 15;

                int w = Screen.Width / 4;
                line = 16;
                // A recycled row gets its tag overwritten here, so img_click reads the Id of the
                // product now shown in that row.
                holder.Image.SetTag(holder.Image.Id, item.Id.ToString());
                line = 17;

                line = 18;

                if (!string.IsNullOrEmpty(item.WebImage))
                {
                    Picasso.With(context).Load(item.WebImage).Into(holder.Image);
                }
                else
                {
                    // With no web image, a null Uri still goes to Picasso for this image, so a
                    // recycled row is not left on the previous product's load.
                    Picasso.With(context).Load((Android.Net.Uri)null).Into(holder.Image);
                }
                line = 19;

                return view;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "Line:" + line + "/Position:" + position);
                FirebaseCrash.Report(ex);
                return null;
            }
        }

        /// <summary>
        /// Derives from Java.Lang.Object because View.Tag only holds Java objects.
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
    }
}
