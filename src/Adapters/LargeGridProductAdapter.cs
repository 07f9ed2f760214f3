/*
 * Binds products to large grid cells in a RecyclerView, showing name, the price for the current
 * price level, inventory and a picture loaded with Glide. The constructor sorts the products once,
 * using the order saved in shared preferences, and keeps the sorted list both as the visible Items
 * and as the source the lazily created ProductFilter works from. Tapping a cell's image opens a
 * product detail dialog. Long-pressing it starts a camera capture, after first handing the target
 * file path and the product to the hosting activity, which must implement IPictureJob and handle
 * the camera result. A new price level reaches the screen only once cells are rebound through
 * NotifyDataSetChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Com.Bumptech.Glide.Load.Model;
using Com.Bumptech.Glide.Load.Resource.Drawable;
using IXRIVAN.Classes;
using IXRIVAN.DAL;
using IXRIVAN.Fragments;
using IXRIVAN.Interfaces;
using IXRIVAN.galtemex.FileManagement;
using IXRIVAN.ViewAux;

namespace IXRIVAN.Adapters
{
    /// <summary>
    /// Filtering comes from IFilterable through one cached ProductFilter, and IProductAdapter lets
    /// callers change the price level and refresh without knowing the concrete adapter.
    /// </summary>
    internal class LargeGridProductAdapter : RecyclerView.Adapter, IFilterable, IProductAdapter
    {
        /// <summary>
        /// Besides inflating and loading images, this activity supplies the shared preferences for
        /// Sort, the SupportFragmentManager for the detail dialog, and the IPictureJob cast used
        /// before a photo is taken.
        /// </summary>
        private AppCompatActivity context;
        // field of filter class
        private ProductFilter filter;

        /// <summary>
        /// Only handed on to the ProductFilter when it is created.
        /// </summary>
        private int groupId;
        private bool isEditing = false;
        /// <summary>
        /// Sorted product list that the filter is built from; after construction it is the same
        /// List instance as Items.
        /// </summary>
        private List<ClsProducts> originalList;
        private RecyclerView recycler;
        private Enum.ProductPriceLevel priceLevel;

        private object lockk = new Object();

        /// <summary>
        /// If any step throws, the exception is logged and reported rather than rethrown, and the
        /// fields after the failing step keep their defaults.
        /// </summary>
        public LargeGridProductAdapter(IEnumerable<ClsProducts> products, AppCompatActivity context, RecyclerView recycler, int groupId, Enum.ProductPriceLevel level)
        {
            try
            {
                this.context = context;
                // The context must already be assigned because Sort reads the saved order through
                // it; ToList runs the deferred LINQ ordering once, so both fields share one
                // materialized list.
                originalList = Items = Sort(products).ToList();
                this.recycler = recycler;
                this.groupId = groupId;
                priceLevel = level;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                Firebase.Crash.FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Counts Items, not originalList, so the count follows whatever list is currently assigned
        /// to Items.
        /// </summary>
        public override int ItemCount => Items.Count;

        public Android.Widget.Filter Filter
        {
            get
            {
                // Created on first access and then reused, so the filter keeps the originalList
                // reference that existed at that moment.
                if (filter == null)
                {
                    filter = new ProductFilter(this, originalList, context, groupId);
                    return filter;
                }
                else
                    return filter;
            }
        }

        public List<ClsProducts> Items { get; set; }

        /// <summary>
        /// Reads "productSort" from shared preferences, defaulting to NameAsc; a value matching no case
        /// leaves the input order unchanged.
        /// </summary>
        public IEnumerable<ClsProducts> Sort(IEnumerable<ClsProducts> items)
        {
            // The stored int is cast straight to the enum, so a number with no matching member
            // falls through to the default case.
            switch ((Enum.ProductSort)(context.GetSharedPreferences("ixrivan.ixrivan", FileCreationMode.Private)
                                       .GetInt("productSort", (int)Enum.ProductSort.NameAsc)))
            {
                case Enum.ProductSort.NameAsc:
                    {
                        items = items.OrderBy((x) => x.Name);
                        break;
                    }
                case Enum.ProductSort.NameDesc:
                    {
                        items = items.OrderByDescending((x) => x.Name);
                        break;
                    }
                case Enum.ProductSort.CodeAsc:
                    {
                        // Code order compares the value returned by GetIdProduct, not the Id
                        // property used elsewhere in this adapter.
                        items = items.OrderBy((x) => x.GetIdProduct());
                        break;
                    }
                case Enum.ProductSort.CodeDesc:
                    {
                        items = items.OrderByDescending((x) => x.GetIdProduct());
                        break;
                    }
                case Enum.ProductSort.PriceAsc:
                    {
                        // Price order uses GetDefaultPrice, while cells show
                        // GetPriceForLevel(priceLevel), so the order can differ from the prices on
                        // screen when another level is active.
                        items = items.OrderBy((x) => x.GetDefaultPrice());
                        break;
                    }
                case Enum.ProductSort.PriceDesc:
                    {
                        items = items.OrderByDescending((x) => x.GetDefaultPrice());
                        break;
                    }
                case Enum.ProductSort.InventoryAsc:
                    {
                        items = items.OrderBy((x) => x.Amount);
                        break;
                    }
                case Enum.ProductSort.InventoryDesc:
                    {
                        items = items.OrderByDescending((x) => x.Amount);
                        break;
                    }
                default:
                    break;
            }

            return items;
        }

        /// <summary>
        /// Creates an empty temp file in the app-specific external Pictures folder, named from the
        /// GUID, and registers the picture job with the activity before the camera starts, so the
        /// result handler knows which product the photo belongs to. If the activity does not
        /// implement IPictureJob, the cast throws InvalidCastException, which the caller's general
        /// catch logs.
        /// </summary>
        private Java.IO.File CreateImageFile(Guid guid, ClsProducts prod)
        {
            string imageFileName = guid.ToString();
            Java.IO.File storageDir = context.GetExternalFilesDir(Android.OS.Environment.DirectoryPictures);
            Java.IO.File image = Java.IO.File.CreateTempFile(
                imageFileName,   // filename
                ".jpg",  // extn 
                storageDir      // directory
            );
            ((IPictureJob)context).PrepareForImageCapture(new PictureChangeJob()
            {
                AbsolutePath = image.AbsolutePath,
                Product = prod,
                FileName = imageFileName + ".jpg"
            });
            return image;
        }

        /// <summary>
        /// Starts the camera only when some activity can handle ActionImageCapture. An IOException
        /// while creating the file just skips the launch without logging, while any other exception
        /// is logged and reported.
        /// </summary>
        private void DispatchTakePictureIntent(ClsProducts prod)
        {
            try
            {
                Intent takePictureIntent = new Intent(Android.Provider.MediaStore.ActionImageCapture);
                if (takePictureIntent.ResolveActivity(context.PackageManager) != null)
                {
                    // Create the File where the photo should go
                    Java.IO.File photoFile = null;
                    try
                    {
                        photoFile = CreateImageFile(Guid.NewGuid(), prod);
                    }
                    catch (Java.IO.IOException)
                    {
                        // Error occurred while creating the File
                    }
                    // Continue only if the File was successfully created
                    if (photoFile != null)
                    {
                        // The authority string must match a FileProvider declared for this app
                        // that covers the Pictures folder; otherwise GetUriForFile throws, and the
                        // outer catch handles it.
                        Android.Net.Uri photoURI = Android.Support.V4.Content.FileProvider.GetUriForFile(context,
                                                                                            "ixrivan.ixrivan",
                                                                                            photoFile);
                        takePictureIntent.PutExtra(Android.Provider.MediaStore.ExtraOutput, photoURI);
                        // Request code Requests.Camera is the one the activity's result handler has to check.
                        context.StartActivityForResult(takePictureIntent, (int)Enum.Requests.Camera);
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                Firebase.Crash.FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Drops the references to both product lists before the base class releases the adapter.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            
            Items = null;
            originalList = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Exceptions during binding are logged and reported, so a failing cell stays as it was
        /// instead of crashing the list.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                LargeGridProductViewHolder viewHolder = holder as LargeGridProductViewHolder;
                ClsProducts prod = Items[position];

                viewHolder.Name.Text = prod.Name;
                // "N0" gives grouping and no decimals; for example 1234567 appears as "1,234,567"
                // in a culture that groups with commas.
                viewHolder.Price.Text = prod.GetPriceForLevel(priceLevel).ToString("N0");
                viewHolder.Inventory.Text = "موجودی: " + prod.Amount;

                // A non-empty Pic is a file name resolved under the product picture folder;
                // Thumbnail(0.1f) first shows a copy at one tenth of the size while the full image
                // loads.
                if (!string.IsNullOrEmpty(prod.Pic))
                {

                    Com.Bumptech.Glide.Glide.With(context)
                    .Load(new Java.IO.File(Images.ImagePath(FileManagment_Parts.Pic_PRD, prod.Pic)))
                    .Thumbnail(0.1f)
                    .Into(viewHolder.ProductImage);
                }
                else
                {
                    // The placeholder is loaded explicitly so that a recycled holder does not keep
                    // the previous product's picture.
                    Com.Bumptech.Glide.Glide.With(context)
                    .Load(Resource.Drawable.NoImage)
                    .Into(viewHolder.ProductImage);
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                Firebase.Crash.FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// The click handlers are attached once for each created view, not for each bind, so they
        /// look up the product by position when the event fires.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.primarygridrow_largeview, parent, false);

            ImageView productImage = itemView.FindViewById<ImageView>(Resource.Id.productImage);
            PersianTextView price = itemView.FindViewById<PersianTextView>(Resource.Id.price);
            PersianTextView name = itemView.FindViewById<PersianTextView>(Resource.Id.productName);
            PersianTextView inventory = itemView.FindViewById<PersianTextView>(Resource.Id.inventory);
            LinearLayout priceContainer = itemView.FindViewById<LinearLayout>(Resource.Id.priceContainer);

            productImage.LongClick += ProductImage_LongClick;
            productImage.Click += ProductImage_Click;
            return new LargeGridProductViewHolder(itemView);
        }

        private void ProductImage_Click(object sender, EventArgs e)
        {
            // The image's grandparent is taken as the row's root view, so this depends on the
            // layout nesting the image exactly two levels deep. GetChildAdapterPosition returns -1
            // for a view that is not currently bound, which the check below ignores.
            View foot = (View)(sender as View).Parent.Parent;
            int Position = recycler.GetChildAdapterPosition(foot);
            if (Position < 0)
                return;
            // Only the product Id is passed on; the dialog uses it to show that product's details.
            ProductDetailDialogFragment prodFragment = ProductDetailDialogFragment.NewInstance(Items[Position].Id);
            prodFragment.Show(context.SupportFragmentManager, "productDetail");
        }

        private void ProductImage_LongClick(object sender, View.LongClickEventArgs e)
        {
            View foot = (View)(sender as View).Parent.Parent;
            int Position = recycler.GetChildAdapterPosition(foot);
            if (Position < 0)
                return;
            // Uses the same row lookup as a tap, then starts the camera flow for the product under
            // the pressed image.
            DispatchTakePictureIntent(Items[Position]);
        }

        /// <summary>
        /// Finds the child views once, when the row is created, so binding does not search the
        /// layout again.
        /// </summary>
        private class LargeGridProductViewHolder : RecyclerView.ViewHolder
        {
            public ImageView ProductImage { get; set; }
            public PersianTextView Price { get; set; }
            public PersianTextView Name { get; set; }
            public PersianTextView Inventory { get; set; }
            public LinearLayout PriceContainer { get; set; }

            public LargeGridProductViewHolder(View itemView) : base(itemView)
            {
                ProductImage = itemView.FindViewById<ImageView>(Resource.Id.productImage);
                Price = itemView.FindViewById<PersianTextView>(Resource.Id.price);
                Name = itemView.FindViewById<PersianTextView>(Resource.Id.productName);
                Inventory = itemView.FindViewById<PersianTextView>(Resource.Id.inventory);
                PriceContainer = itemView.FindViewById<LinearLayout>(Resource.Id.priceContainer);
            }
        }

        /// <summary>
        /// Only stores the level; the shown prices change after the cells are rebound, for example
        /// through IProductAdapter.NotifyDataSetChanged.
        /// </summary>
        public void ChangePriceLevel(Enum.ProductPriceLevel level)
        {
            priceLevel = level;
        }

        /// <summary>
        /// The explicit interface member forwards to RecyclerView.Adapter.NotifyDataSetChanged, so
        /// code that holds only an IProductAdapter can make every cell rebind.
        /// </summary>
        void IProductAdapter.NotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
        }
    }
}
