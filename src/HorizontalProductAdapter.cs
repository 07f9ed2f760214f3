/*
 * Binds a horizontal RecyclerView of products: each row shows the name, code, inventory, a price
 * for the current price level and an image loaded through Glide. The constructor orders the items
 * once, using a sort key kept in shared preferences. That same list is handed to a ProductFilter
 * that is built on first use. Tapping a row's image opens a product detail dialog. A long press
 * creates a temporary picture file, registers it with the activity through IPictureJob and starts
 * the camera, whose result returns to the activity rather than to this adapter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Firebase.Crash;
using IXRIVAN.Classes;
using IXRIVAN.DAL;
using IXRIVAN.Enum;
using IXRIVAN.Fragments;
using IXRIVAN.Interfaces;
using IXRIVAN.ViewAux;
using IXRIVAN.galtemex.FileManagement;

namespace IXRIVAN
{
    class HorizontalProductAdapter : RecyclerView.Adapter, IFilterable, IProductAdapter
    {
        readonly AppCompatActivity context;
        readonly RecyclerView recycler;
        public List<ClsProducts> Items { get; set; }

        ProductFilter filter;
        int groupId;
        /// <summary>
        /// Starts as the same list instance as Items and is the source passed to the filter.
        /// </summary>
        List<ClsProducts> originalList;
        ProductPriceLevel priceLevel;

        public HorizontalProductAdapter(AppCompatActivity context, List<ClsProducts> items, RecyclerView recycler, int groupId, ProductPriceLevel level)
        {
            // Exceptions are logged locally and reported to Firebase Crash rather than rethrown.
            try
            {
                this.context = context;
                this.recycler = recycler ?? throw new ArgumentNullException(nameof(recycler));

                // Sort reads preferences through context, so context must be assigned first;
                // ToList materializes the deferred ordering so later indexing works on a fixed
                // list.
                originalList = Items = Sort(items).ToList();
                this.groupId = groupId;
                priceLevel = level;
            }
            catch (System.Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        public override int ItemCount
        {
            get { return Items.Count; }
        }

        public Filter Filter
        {
            // Built on first access and then reused, capturing originalList and groupId as they
            // are at that moment.
            get
            {
                if (filter == null)
                {
                    filter = new ProductFilter(this, originalList, context, groupId);
                }
                return filter;
            }
        }

        /// <summary>
        /// Returns a deferred ordering that callers must enumerate. OrderBy is stable, so equal
        /// keys keep their input order: under NameAsc, items named B1-"B", "A", B2-"B" come out as
        /// "A", B1, B2.
        /// </summary>
        public IEnumerable<ClsProducts> Sort(IEnumerable<ClsProducts> items)
        {
            // The sort key comes from the "productSort" preference, default NameAsc; a value that
            // matches no case leaves the input order unchanged.
            var sortType = context.GetSharedPreferences("ixrivan.ixrivan", FileCreationMode.Private).GetInt("productSort", (int)ProductSort.NameAsc);
            switch ((ProductSort)sortType)
            {
                case ProductSort.NameAsc:
                    items = items.OrderBy(x => x.Name);
                    break;
                case ProductSort.NameDesc:
                    items = items.OrderByDescending(x => x.Name);
                    break;
                case ProductSort.CodeAsc:
                    items = items.OrderBy(x => x.GetIdProduct());
                    break;
                case ProductSort.CodeDesc:
                    items = items.OrderByDescending(x => x.GetIdProduct());
                    break;
                case ProductSort.PriceAsc:
                    items = items.OrderBy(x => x.GetDefaultPrice());
                    break;
                case ProductSort.PriceDesc:
                    items = items.OrderByDescending(x => x.GetDefaultPrice());
                    break;
                case ProductSort.InventoryAsc:
                    items = items.OrderBy(x => x.Amount);
                    break;
                case ProductSort.InventoryDesc:
                    items = items.OrderByDescending(x => x.Amount);
                    break;
                default:
                    break;
            }
            return items;
        }

        /// <summary>
        /// Creates an empty .jpg in the app's external Pictures directory. Before the camera
        /// starts, it stores a PictureChangeJob with that path and the product on the activity, so
        /// the returned photo can be tied to the product. The activity must implement IPictureJob,
        /// or the cast throws.
        /// </summary>
        Java.IO.File CreateImageFile(Guid guid, ClsProducts prod)
        {
            var guidString = guid.ToString();
            var dir = context.GetExternalFilesDir(Android.OS.Environment.DirectoryPictures);
            var image = Java.IO.File.CreateTempFile(guidString, ".jpg", dir);
            ((IPictureJob)context).PrepareForImageCapture(new PictureChangeJob() { AbsolutePath = image.AbsolutePath, Product = prod, FileName = guidString + ".jpg" });

            return image;
        }

        void DispatchTakePictureIntent(ClsProducts prod)
        {
            Intent takePictureIntent = new Intent(MediaStore.ActionImageCapture);
            // ResolveActivity returns null when no app handles image capture, and in that case
            // nothing happens.
            if (takePictureIntent.ResolveActivity(context.PackageManager) != null)
            {
                // An IOException while creating the file leaves image null, which skips the launch
                // below.
                Java.IO.File image = null;
                try
                {
                    image = CreateImageFile(Guid.NewGuid(), prod);
                }
                catch (Java.IO.IOException)
                {
                }
                if (image != null)
                {
                    // The authority string must match a FileProvider declared by the app; the
                    // content URI lets the camera app write into the app's file.
                    var photoURI = FileProvider.GetUriForFile(context, "ixrivan.ixrivan", image);
                    takePictureIntent.PutExtra(MediaStore.ExtraOutput, photoURI);
                    // The photo result arrives in the activity's OnActivityResult under the
                    // Requests.Camera code.
                    context.StartActivityForResult(takePictureIntent, (int)Requests.Camera);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            Items = null;
            originalList = null;
            base.Dispose(disposing);
        }

        public override long GetItemId(int position)
        {
            try
            {
                return Items[position].Id;
            }
            catch (Exception ex)
            {
                DAL.Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
                return 0;
            }
        }

        void Image_Click(object sender, EventArgs e)
        {
            // The image sits two levels below the row root, so Parent.Parent is the view the
            // RecyclerView tracks; changing that nesting in the layout breaks the position lookup.
            var v = ((View)sender).Parent.Parent as View;
            // GetChildAdapterPosition returns -1 (NoPosition) for a row being removed, and
            // indexing Items with it would throw, so such a click is ignored.
            int itemPosition = recycler.GetChildAdapterPosition(v);
            if (itemPosition == RecyclerView.NoPosition)
                return;
            ProductDetailDialogFragment.NewInstance(Items[itemPosition].Id).Show(context.SupportFragmentManager, "productDetail");
        }

        void Image_LongClick(object sender, View.LongClickEventArgs e)
        {
            var v = ((View)sender).Parent.Parent as View;
            int itemPosition = recycler.GetChildAdapterPosition(v);
            if (itemPosition == RecyclerView.NoPosition)
                return;
            DispatchTakePictureIntent(Items[itemPosition]);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                var vh = holder as ProductsFactorViewHolder;
                var item = Items[position];

                vh.Name.Text = item.Name;
                vh.Code.Text = item.IdProducts;

                vh.Inventory.Text = "موجودی: " + item.Amount;

                // On screens whose Info.Screen.Width is below 700, the price is drawn at 12 dip.
                // Both branches format with N0, which groups digits and drops decimals: 1234567.6
                // becomes 1,234,568 under a culture that uses comma separators.
                if (Info.Screen.Width < 700)
                {
                    vh.Price.Text = item.GetPriceForLevel(priceLevel).ToString("N0");
                    vh.Price.SetTextSize(ComplexUnitType.Dip, 12);
                }
                else
                {
                    vh.Price.Text = item.GetPriceForLevel(priceLevel).ToString("N0");
                }
                vh.Image.SetTag(vh.Image.Id, item.Id.ToString());
                // A product with a Pic name loads that file from the product picture folder,
                // showing a 0.1-scale thumbnail first; a product without one shows the noproduct
                // drawable.
                if (!String.IsNullOrEmpty(item.Pic))
                {
                    Com.Bumptech.Glide.Glide.With((FragmentActivity)context).Load(new Java.IO.File(Images.ImagePath(FileManagment_Parts.Pic_PRD, item.Pic))).Thumbnail(0.1F).Into(vh.Image);
                }
                else
                {
                    Com.Bumptech.Glide.Glide.With((FragmentActivity)context).Load(Resource.Drawable.noproduct).Into(vh.Image);
                }

            }
            catch (Exception ex)
            {
                DAL.Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.lvgefaktorrow, parent, false);
            var img = itemView.FindViewById<ImageView>(Resource.Id.productRowImage);
            // Handlers are attached once per created view rather than per bind, so recycling does
            // not stack them; the clicked position is resolved at event time.
            img.LongClick += Image_LongClick;
            img.Click += Image_Click;
            return new ProductsFactorViewHolder(itemView);
        }

        public void ChangePriceLevel(ProductPriceLevel level)
        {
            // Only stores the level; rows already bound keep the old price until they are rebound,
            // for example after NotifyDataSetChanged.
            priceLevel = level;
        }

        /// <summary>
        /// Lets holders of IProductAdapter refresh every row through RecyclerView.Adapter's own
        /// NotifyDataSetChanged.
        /// </summary>
        void IProductAdapter.NotifyDataSetChanged()
        {
            ((RecyclerView.Adapter)this).NotifyDataSetChanged();
        }

        class ProductsFactorViewHolder : RecyclerView.ViewHolder
        {
            public ProductsFactorViewHolder(View view) : base(view)
            {
                Name = view.FindViewById<PersianTextView>(Resource.Id.productRowName);
                Code = view.FindViewById<PersianTextView>(Resource.Id.productRowCode);
                Image = view.FindViewById<ImageView>(Resource.Id.productRowImage);
                Price = view.FindViewById<PersianTextView>(Resource.Id.productRowPrice);
                Inventory = view.FindViewById<PersianTextView>(Resource.Id.productRowInventory);
                PriceContainer = view.FindViewById<LinearLayout>(Resource.Id.productRowPriceContainer);
            }

            public PersianTextView Name { get; }
            public ImageView Image { get; }
            public PersianTextView Price { get; }
            public PersianTextView Inventory { get; }
            public LinearLayout PriceContainer { get; }
            public PersianTextView Code { get; }
        }


    }
}
