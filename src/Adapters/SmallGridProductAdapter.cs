/*
 * Shows products as grid cells in a RecyclerView, each with its name, its price for the current
 * price level and a picture loaded with Glide. Products are sorted once at construction by the
 * order saved in shared preferences. The full sorted list stays in originalList for the lazily
 * created ProductFilter, while binding and clicks read Items. Tapping a picture opens a product
 * detail dialog, and a long press starts the camera and hands the photo path to the host activity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Firebase.Crash;
using IXRIVAN.Classes;
using IXRIVAN.DAL;
using IXRIVAN.Fragments;
using Java.IO;
using Java.Lang;
using Java.Text;
using Java.Util;
using IXRIVAN.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Graphics;
using Android.Support.V4.Widget;
using IXRIVAN.ViewAux;
using Com.Bumptech.Glide;
using IXRIVAN.Enum;

namespace IXRIVAN.Adapters
{
    internal class SmallGridProductAdapter : RecyclerView.Adapter, IFilterable, IProductAdapter
    {
        #region PRIVATES
        private AppCompatActivity context;
        private ProductFilter filter;
        private int groupId;
        /// <summary>
        /// Full sorted product list handed to ProductFilter; it keeps this reference even when
        /// Items is replaced.
        /// </summary>
        private List<ClsProducts> originalList;
        /// <summary>
        /// The RecyclerView this adapter serves; click handlers ask it for the adapter position of
        /// the tapped cell.
        /// </summary>
        private RecyclerView recycler;
        private ProductPriceLevel priceLevel;
        #endregion
        #region CLASSES
        /// <summary>
        /// Holds the image, price and name views of one ProductCell so binding needs no view
        /// lookups.
        /// </summary>
        private class SmallGridProductViewHolder : RecyclerView.ViewHolder
        {
            public SmallGridProductViewHolder(View itemView) : base(itemView)
            {
                ProductImage = itemView.FindViewById<ImageView>(Resource.Id.ProductImage);
                Price= itemView.FindViewById<PersianTextView>(Resource.Id.Price);
                Name = itemView.FindViewById<PersianTextView>(Resource.Id.Name);
            }

            public ImageView ProductImage { get; set; }

            public PersianTextView Price { get; set; }
            public PersianTextView Name { get; set; }
        }
        #endregion
        #region FUNCTIONS
        public SmallGridProductAdapter(IEnumerable<ClsProducts> products, AppCompatActivity context, RecyclerView recycler,int groupId,ProductPriceLevel level)
        {
            try
            {
                this.context = context;
                // Items and originalList start as the same List instance, so in-place changes to
                // one show in the other until Items is assigned a new list.
                originalList= Items = Sort(products).ToList();
                this.recycler = recycler;

                this.groupId = groupId;

                priceLevel = level;
            }
            catch (System.Exception ex)
            {
                // Construction failures are logged and reported to Firebase Crash rather than
                // rethrown, so the caller still receives the adapter.
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);

            }
        }

        public override int ItemCount
        {
            get
            {
                return Items.Count();
            }
        }

        public Filter Filter
        {
            get
            {
                // Built on first access and reused afterwards; it receives this adapter and
                // originalList, the full sorted list, rather than Items.
                if (filter == null)
                    filter = new ProductFilter(this, originalList, context, groupId);
                return filter;
            }
        }

        public List<ClsProducts> Items { get; set; }

        public IEnumerable<ClsProducts> Sort(IEnumerable<ClsProducts> items)
        {
            // The order comes from the "productSort" preference and falls back to NameAsc when it is
            // unset. A value matching no case leaves the input order unchanged. The result is a
            // deferred LINQ query, so callers must materialise it, as the constructor does with
            // ToList.
            var sort = (ProductSort)context.GetSharedPreferences("ixrivan.ixrivan", FileCreationMode.Private).GetInt("productSort", (int)ProductSort.NameAsc);

            switch (sort)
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
                    // Price sorting keys on GetDefaultPrice, not on the level-specific price that
                    // OnBindViewHolder displays, so with another level selected the shown prices
                    // can appear out of order.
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
        /// Creates an empty .jpg in the app's external Pictures folder, with a name starting from
        /// the guid, and registers a PictureChangeJob with the host activity before the camera
        /// starts. File.CreateTempFile inserts characters between the prefix and the suffix, so
        /// AbsolutePath names the actual file while FileName is only the guid plus .jpg. The cast
        /// requires context to implement IPictureJob.
        /// </summary>
        private File CreateImageFile(Guid guid,ClsProducts prod)
        {
            // Create an image file name
            string imageFileName = guid.ToString();
            File storageDir = context.GetExternalFilesDir(Android.OS.Environment.DirectoryPictures);
            File image = File.CreateTempFile(imageFileName,".jpg", storageDir);

            string currentPhotoPath = image.AbsolutePath;

            (context as IPictureJob).PrepareForImageCapture(new PictureChangeJob() { AbsolutePath= currentPhotoPath,Product=prod,FileName= imageFileName+".jpg" });

            return image;
        }

        /// <summary>
        /// Starts the system camera for the given product and directs its output into the file from
        /// CreateImageFile; exceptions other than the IOException handled below are logged and
        /// reported.
        /// </summary>
        private void DispatchTakePictureIntent(ClsProducts prod)
        {
            try
            {
                Intent takePictureIntent = new Intent(MediaStore.ActionImageCapture);
                // Ensure that there's a camera activity to handle the intent
                if (takePictureIntent.ResolveActivity(context.PackageManager) != null)
                {
                    // Create the File where the photo should go

                    File photoFile = null;
                    try
                    {
                      photoFile = CreateImageFile(Guid.NewGuid(),prod);
                    }
                    catch (IOException)
                    {
                        // Error occurred while creating the File
                    }
                    // Continue only if the File was successfully created
                    if (photoFile != null)
                    {
                        // FileProvider needs an authority that matches a provider declared by the
                        // app; the content URI lets the camera app write the file without a raw
                        // path.
                        Android.Net.Uri photoURI = FileProvider.GetUriForFile(context,
                           "ixrivan.ixrivan",
                                photoFile);
                    
                        takePictureIntent.PutExtra(MediaStore.ExtraOutput, photoURI);
                        // The activity's result handler must look for request code Requests.Camera.
                        context.StartActivityForResult(takePictureIntent, (int)Enum.Requests.Camera);
                    }
                }

            }
            catch (System.Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);

            }

        }

        /// <summary>
        /// Only stores the level; cells already on screen keep their old prices until they are
        /// rebound, for example after NotifyDataSetChanged.
        /// </summary>
        public void ChangePriceLevel(ProductPriceLevel level)
        {
            this.priceLevel = level;
        }

        protected override void Dispose(bool disposing)
        {
            // After disposal Items is null, so ItemCount and binding must not be called again.
            Items = null;
            originalList = null;


            base.Dispose(disposing);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                SmallGridProductViewHolder h = holder as SmallGridProductViewHolder;
                ClsProducts product = Items[position];

                h.Name.Text = product.Name;
                // N0 formats with group separators and no decimal places, so 1234567 shows as
                // 1,234,567 under an English culture.
                h.Price.Text = product.GetPriceForLevel(priceLevel).ToString("N0");

                // Products with a Pic name load the stored file; Thumbnail(0.1f) first shows a
                // copy at a tenth of the size while the full image loads.
                if (!string.IsNullOrEmpty(product.Pic))
                {
                File f = new File(Images.ImagePath(galtemex.FileManagement.FileManagment_Parts.Pic_PRD, product.Pic));
                Glide.With(context).Load(f).Thumbnail(0.1f).Into(h.ProductImage);
                }
                else
                {
                    // Products without a picture show the NoPhoto drawable, which also replaces
                    // any image left in a recycled cell.
                    Glide.With(context).Load(Resource.Drawable.NoPhoto).Into(h.ProductImage);
                }
            }
            catch (System.Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);

            }


        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context)
                        .Inflate(Resource.Layout.ProductCell, parent, false);

            ImageView ProductImage = itemView.FindViewById<ImageView>(Resource.Id.ProductImage);
            PersianTextView Price = itemView.FindViewById<PersianTextView>(Resource.Id.Price);
            PersianTextView Name = itemView.FindViewById<PersianTextView>(Resource.Id.Name);
            
            // Handlers are attached here, once per created holder, rather than in
            // OnBindViewHolder, so recycling a cell never adds a second subscription.
            ProductImage.LongClick += ProductImage_LongClick;
            ProductImage.Click += ProductImage_Click;
            return new SmallGridProductViewHolder(itemView);
        }

        private void ProductImage_Click(object sender, EventArgs e)
        {
            // The image is taken to sit two levels below the cell root; GetChildAdapterPosition
            // needs that root, a direct child of the RecyclerView, to find which product was
            // tapped.
            View v= (View)((View)sender).Parent.Parent;
            int position = recycler.GetChildAdapterPosition(v);

            ProductDetailDialogFragment frag = ProductDetailDialogFragment.NewInstance(Items[position].Id);

            // The cast works because AppCompatActivity derives from FragmentActivity; the dialog
            // is tagged productDetail.
            frag.Show((context as FragmentActivity).SupportFragmentManager, "productDetail");
        }


        private void ProductImage_LongClick(object sender, View.LongClickEventArgs e)
        {
            View v = (View)((View)sender).Parent.Parent;
            int position = recycler.GetChildAdapterPosition(v);
            DispatchTakePictureIntent(Items[position]);
        }

        /// <summary>
        /// Explicit interface member that forwards to RecyclerView's NotifyDataSetChanged, so code
        /// holding only an IProductAdapter can make every cell rebind.
        /// </summary>
        void IProductAdapter.NotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
        }
        #endregion

    }
}
