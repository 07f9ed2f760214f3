/*
 * Binds products to small grid cards in a RecyclerView and lets the user edit a pre-invoice
 * (factor) from them. The factor lives on the hosting activity and is reached through the Factor
 * property. Each quantity change reads it, edits its lines through AddQT (relative, from the plus
 * and minus buttons) or SetQT (absolute, from the number picker), writes it back, rebinds the row
 * and raises SumChanged. Prices and discounts depend on customerId, so SetCustomer re-sorts and
 * rebinds. Click handlers locate their row by walking two parents up from the clicked view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Locations;
using Android.OS;
using Android.Support.Constraints;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Java.IO;
using IXRIVAN.Classes;
using IXRIVAN.Classes.Misc;
using IXRIVAN.DAL;
using IXRIVAN.Enum;
using IXRIVAN.Fragments;
using IXRIVAN.Fragments.Factor;
using IXRIVAN.Interfaces;
using IXRIVAN.ViewAux;
using IXRIVAN.galtemex.FileManagement;

namespace IXRIVAN.Adapters
{
	/// <summary>
	/// The adapter keeps two lists. originalList is the full product set given to the filter, and
	/// items holds the rows currently shown, which callers can replace through the Items setter.
	/// </summary>
	internal class SmallGridFactorProductAdapter : RecyclerView.Adapter, IFilterable, IProductAdapter, ITotalSum, IDependsOnCustomer
	{
		private FragmentActivity context;
		private int customerId;
		private int groupId;
		private ProductFilter filter;
		private Fragment fragmentParent;
		private List<ClsProducts> items;
		private List<ClsProducts> originalList;
		private RecyclerView recycler;
		/// <summary>
		/// Caches each card's child views so binding avoids repeated FindViewById calls. The ids
		/// must match the cl_small_grid_product_factor layout.
		/// </summary>
		private class SmallGridProductViewHolder: RecyclerView.ViewHolder
		{
			public ImageView ProductImage {
				get;set;
			}

			public PersianTextView Price {
				get;set;
			}

			public PersianTextView DiscountedPrice {
				get;
			}

			public PersianTextView Name {
				get;set;
			}

			public PersianTextView OrderCount {
				get;set;
			}

			public PersianTextView Plus {
				get;set;
			}

			public PersianTextView Minus {
				get;set;
			}

			public ImageView EditIcon {
				get;set;
			}

			public ConstraintLayout PriceContainer {
				get;set;
			}

			public SmallGridProductViewHolder(View itemView) : base(itemView){
                ProductImage = itemView.FindViewById<ImageView>(Resource.Id.CaplProductImage);
                Price = itemView.FindViewById<PersianTextView>(Resource.Id.CaplPrice);
                DiscountedPrice = itemView.FindViewById<PersianTextView>(Resource.Id.CaplDiscountedPrice);
                Name = itemView.FindViewById<PersianTextView>(Resource.Id.CaplName);
                Plus = itemView.FindViewById<PersianTextView>(Resource.Id.CplPlus);
                Minus = itemView.FindViewById<PersianTextView>(Resource.Id.CplMinus);
                OrderCount = itemView.FindViewById<PersianTextView>(Resource.Id.CplOrderCount);
                EditIcon = itemView.FindViewById<ImageView>(Resource.Id.editIcon);
                PriceContainer = itemView.FindViewById<ConstraintLayout>(Resource.Id.PriceContainer);
			}
		}

		/// <summary>
		/// Raised through OnInventoryChanged after every quantity change, so listeners can
		/// recompute the factor total.
		/// </summary>
		public event EventHandler SumChanged;

		public override int ItemCount {
			get {
				return items.Count;
			}
		}

		/// <summary>
		/// The factor is not stored here. The hosting activity must implement IFactor, or the cast
		/// throws. Reads return the activity's current factor, and writes replace it.
		/// </summary>
		public ClsPishFactor Factor {
			get {
				return ((IFactor)this.context).Factor;
			}
			set {
				((IFactor)this.context).Factor = value;
			}
		}

		public SmallGridFactorProductAdapter (
            IEnumerable<ClsProducts> products,
			FragmentActivity context,
			RecyclerView recycler,
			Fragment fragmentParent,
            int groupId) {
			try {
				this.context = context;
                this.fragmentParent = fragmentParent;
                // The initial order is by Id. items and originalList start as the same list
                // instance, so they share contents until items is reassigned.
                products = products.OrderBy(x => x.Id);
				this.items = this.originalList = products.ToList();
				this.recycler = recycler;
                this.groupId = groupId;
			} catch (Exception ex) {
				Loger.StartLog (ex, "");
				Firebase.Crash.FirebaseCrash.Report (ex);
			}
		}

		/// <summary>
		/// Price sorting and the displayed prices use customerId. Changing the customer therefore
		/// re-sorts the visible rows and rebinds all of them.
		/// </summary>
		public void SetCustomer(int customerId) {
			this.customerId = customerId;
			this.items = Sort(items).ToList ();
			NotifyDataSetChanged ();
		}

		/// <summary>
		/// Created on first use and then reused. It receives originalList, so filtering works from
		/// the full product set rather than from the rows currently shown.
		/// </summary>
		public Filter Filter {
			get {
				if (filter == null) {
					filter = new ProductFilter (this, originalList, context, groupId);
				}
				return filter;
			}
		}

		public List<ClsProducts> Items {
			get {
				return items;
			}
			set {
				items = value;
			}
		}

		/// <summary>
		/// The order comes from the stored productSort preference and defaults to name ascending.
		/// An unlisted stored value leaves the input order unchanged. The result is a lazy query,
		/// so callers materialize it with ToList.
		/// </summary>
		public IEnumerable<ClsProducts> Sort (IEnumerable<ClsProducts> items) {
				switch ((ProductSort)this.context.GetSharedPreferences ("ixrivan.ixrivan", FileCreationMode.Private).GetInt ("productSort", (int)ProductSort.NameAsc)) {
				case ProductSort.NameAsc:
					items = items.OrderBy (x => x.Name);
					break;
				case ProductSort.NameDesc:
					items = items.OrderByDescending (x => x.Name);
					break;
				case ProductSort.CodeAsc:
					items = items.OrderBy (x => x.GetIdProduct());
					break;
				case ProductSort.CodeDesc:
					items = items.OrderByDescending (x => x.GetIdProduct());
					break;
				case ProductSort.PriceAsc:
					items = items.OrderBy (x => x.GetPriceForCustomer(this.customerId));
					break;
				case ProductSort.PriceDesc:
					items = items.OrderByDescending (x => x.GetPriceForCustomer(this.customerId));
					break;
				case ProductSort.InventoryAsc:
					items = items.OrderBy (x => x.Amount);
					break;
				case ProductSort.InventoryDesc:
					items = items.OrderByDescending (x => x.Amount);
					break;
				default:
				break;
				}
			return items;
		}

		/// <summary>
		/// Applies a relative change. For an existing line, quantity grows by Count and discount
		/// grows by the customer's per-unit discount times Count. For example, quantity 3 with a
		/// unit discount of 500 and Count −1 becomes quantity 2, with the discount lowered by 500.
		/// A product with no line goes to SetQT, which ignores non-positive amounts, so pressing
		/// minus on an absent product does nothing.
		/// </summary>
		private ClsPishFactor AddQT(int ID, float Count, ClsPishFactor cls, bool fromEditText, int position) {
			try {
				var productToAdd = Cache.Products.Where (x => x.Id == ID).FirstOrDefault();
				var found = false;
				for (int i = 0; i < cls.Items.Count; i++) {
					if (cls.Items [i].ProductId == ID) {
						found = true;
						cls.Items [i].Quantity += Count;
                        cls.Items [i].Discount += productToAdd.GetDiscountForCustomer(customerId) * (decimal)Count;
						// The second-unit quantity moves only when the line already has a second
						// unit. It changes by Count times the product's per-unit V2Qt.
						if (cls.Items [i].Vid > 0 && cls.Items [i].V2Qt > 0) {
							try {
								cls.Items [i].V2Qt = cls.Items [i].V2Qt + (Count * productToAdd.V2Qt);
							} catch (Exception e) {
								Loger.StartLog (e, "");
								Firebase.Crash.FirebaseCrash.Report (e);
							}
						}
						var inventory = cls.Items [i].Quantity;
                        break;
					}
				}
				if (!found) {
					cls = SetQT (ID, Count, cls);
				}
				// Lines at zero or below are dropped, so pressing minus at quantity 1 removes the
				// product from the factor.
				cls.Items = cls.Items.Where (e => e.Quantity > 0).ToList ();
			} catch (Exception ex) {
				Loger.StartLog (ex, "");
				Firebase.Crash.FirebaseCrash.Report (ex);
			}
			return cls;
		}

		/// <summary>
		/// Clearing SumChanged releases the subscribers held by this adapter. The lists are dropped
		/// before the base class disposes.
		/// </summary>
		protected override void Dispose(bool disposing){
            SumChanged = null;
            originalList = null;
            items = null;
			base.Dispose (disposing);
		}

        /// <summary>
        /// Receives the absolute quantity chosen in the number picker, so it calls SetQT rather
        /// than AddQT. It then stores the result as the activity's factor and rebinds the row found
        /// by product id.
        /// </summary>
        private void Frag_OnValueChanged(object sender, ProductValueChangedEventArgs e)
        {
            try
            {
                this.Factor = SetQT(e.ProductId, e.Qt, e.Pishfactor);
                OnInventoryChanged(new EventArgs());
                NotifyItemChanged(items.FindIndex(x => x.Id == e.ProductId));
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                Firebase.Crash.FirebaseCrash.Report(ex);
            }
        }

        private void IncDec_Click(object sender, EventArgs ea)
        {
            try
            {
                // The clicked button sits two levels below the card root, which is the view
                // RecyclerView tracks. Changing the layout nesting breaks this lookup.
                var clickedParent = (View)((View)sender).Parent.Parent;
                var holder = recycler.GetChildViewHolder(clickedParent);
                int position = recycler.GetChildAdapterPosition(clickedParent);

				var FactorForUpdate = this.Factor;
				var vht = (PersianTextView)sender;
				int idtag;
				// The product id comes from the tag set in OnBindViewHolder. A failed parse leaves
				// idtag at 0.
				int.TryParse (vht.GetTag (vht.Id).ToString (), out idtag);
				// The direction is taken from the button text: any text containing "+" increments,
				// and anything else decrements.
				if (vht.Text.Contains ("+")) {
					FactorForUpdate = AddQT (idtag, 1, FactorForUpdate, false, position);
				} else {
					FactorForUpdate = AddQT (idtag, -1, FactorForUpdate, false, position);
				}
				this.Factor = FactorForUpdate;
				NotifyItemChanged (position);
				OnInventoryChanged (new EventArgs ());
            }
            catch (Exception e)
            {
                Loger.StartLog(e, "");
                Firebase.Crash.FirebaseCrash.Report(e);
            }
        }

		public override void OnBindViewHolder (RecyclerView.ViewHolder holder, int position)
		{
			var vh = holder as SmallGridProductViewHolder;
			var product = items [position];
            try
            {
                vh.Minus.SetTag(vh.Minus.Id, product.Id.ToString());
                vh.Plus.SetTag(vh.Plus.Id, product.Id.ToString());
                vh.OrderCount.SetTag(vh.OrderCount.Id, product.Id.ToString());
                vh.EditIcon.SetColorFilter(Color.DarkOrange);
                vh.Name.Text = product.Name;
                vh.Price.Text = product.GetDiscountedPriceForCustomer(customerId).ToString("N0");
                // Shows the factor's quantity for this product, or 0 when there is no line for it.
                // Text.DecimalPoint is replaced by "/" for display.
                vh.OrderCount.Text = Factor.Items.Where(e => e.ProductId == product.Id).Select(e => e.Quantity).FirstOrDefault().ToString().Replace(Text.DecimalPoint,"/");
                // SetupPrice rewrites Price with the undiscounted customer price, so the text set
                // a few lines above is overwritten. It also decides whether the discounted price
                // is visible.
                SetupPrice(vh, product);

				if (!string.IsNullOrEmpty(product.Pic))
				{
					// Product pictures load from local storage, with a 10% thumbnail shown first.
					// Products without a picture show the no_photo drawable.
					Com.Bumptech.Glide.Glide
						.With(context)
						.Load(new File(Images.ImagePath(FileManagment_Parts.Pic_PRD, product.Pic)))
						.Thumbnail(0.1f)
						.Into(vh.ProductImage);
				}
				else
				{
					Com.Bumptech.Glide.Glide
						.With(context)
						.Load(Resource.Drawable.no_photo)
						.Into(vh.ProductImage);
				}
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                Firebase.Crash.FirebaseCrash.Report(ex);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType)
		{
            var cardView = LayoutInflater.From(parent.Context)
                                         .Inflate(Resource.Layout.cl_small_grid_product_factor, parent, false);
            
            var productImage = cardView.FindViewById<ImageView>(Resource.Id.CaplProductImage);
            var plus = cardView.FindViewById<PersianTextView>(Resource.Id.CplPlus);
            var minus = cardView.FindViewById<PersianTextView>(Resource.Id.CplMinus);
            var orderCount = cardView.FindViewById<PersianTextView>(Resource.Id.CplOrderCount);

            // Handlers are attached once per created card, not on every bind. They must therefore
            // find the product from tags and the adapter position at click time, not capture it
            // here.
            cardView.FindViewById<ConstraintLayout>(Resource.Id.PriceContainer).Click += PriceContainer_Click;
			plus.Click += IncDec_Click;
			minus.Click += IncDec_Click;
            orderCount.Click += OrderCount_Click;
			productImage.Click += ProductImage_Click;

            var vh = new SmallGridProductViewHolder(cardView);
            return vh;
		}

		protected void OnInventoryChanged(EventArgs e)
		{
			SumChanged?.Invoke(this, e);
		}


        

        private void OrderCount_Click(object sender, EventArgs e)
        {
            try
            {
                var clickedParent = (View)((View)sender).Parent.Parent;
                var holder = recycler.GetChildViewHolder(clickedParent) as SmallGridProductViewHolder;
                int position = recycler.GetChildAdapterPosition(clickedParent);

                int idtag;
                // OnBindViewHolder sets the same product id on all three tags, so the order-count
                // tag identifies the row's product.
                int.TryParse(holder.OrderCount.GetTag(holder.OrderCount.Id).ToString(), out idtag);

                var d = NumberPickerDialogFragment.NewInstance(idtag, items [position].V2Id, Factor, NumberPickerDialogFragment.VahedSelect.V1);
                d.SetTargetFragment(fragmentParent, 0);
                // Removing the handler before adding it keeps exactly one subscription of this
                // handler on the dialog.
                d.OnValueChanged -= Frag_OnValueChanged;
                d.OnValueChanged += Frag_OnValueChanged;
                d.Show(this.fragmentParent.FragmentManager, "numberPicker");
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                Firebase.Crash.FirebaseCrash.Report(ex);
            }
        }

        private void PriceContainer_Click(object sender, EventArgs e)
        {
            var clickedParent = (View)((View)sender).Parent.Parent;
            int position = recycler.GetChildAdapterPosition(clickedParent);

            // Uses the factor's existing line for the product when there is one. Otherwise it
            // builds a new line with the product id and the user's depot id made non-negative, so
            // the dialog can edit either case.
            var item = Factor.Items.Where(x => x.ProductId == items [position].Id);
            ClsPishfactorDetails pfd;
            if (!item.Any())
            {
                pfd = new ClsPishfactorDetails();
                pfd.ProductId = items [position].Id;
                pfd.DepotId = (short)Math.Abs(new ClsUser(LoginInfo.GetUserAccId()).DepotId);
            }
            else
            {
                pfd = item.First();
            }

            var df = FactorItemDialogFragment.NewInstance(pfd, customerId);
            df.Show((context).SupportFragmentManager, "detailPicker");
        }

        private void ProductImage_Click(object sender, EventArgs e)
        {
            try
            {
                var clickedParent = (View)((View)sender).Parent.Parent;
                int position = recycler.GetChildAdapterPosition(clickedParent);
                ProductDetailDialogFragment.NewInstance(items[position].Id).Show(this.context.SupportFragmentManager, "productDetail");
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                Firebase.Crash.FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Sets an absolute quantity. A positive QT overwrites the first matching line's quantity
        /// and sets its discount to the per-unit discount times QT; for example, QT 4 with a unit
        /// discount of 250 gives 1000. QT 0 removes a matching line. If no line was updated and QT
        /// is positive, a new line is appended with the customer's price and the user's depot id. A
        /// negative QT changes nothing.
        /// </summary>
        private ClsPishFactor SetQT (int ID, float QT, ClsPishFactor cls)
		{
			try {
				var productToAdd = new ClsProducts (ID);
				var found = false;
				for (int i = 0; i < cls.Items.Count; i++) {
					if (cls.Items [i].ProductId == ID && QT > 0) {

						cls.Items [i].Quantity = QT;
						cls.Items [i].Discount = productToAdd.GetDiscountForCustomer(this.customerId) * (decimal)QT;
						found = true;
						break;
					} else if (cls.Items [i].ProductId == ID && QT == 0) {
						cls.Items.RemoveAt (i);
					}
				}
				if (!found && QT > 0) {
					var item = new ClsPishfactorDetails (0, ID, QT, productToAdd.GetPriceForCustomer (this.customerId), 
                                                         (short)Math.Abs(new ClsUser(LoginInfo.GetUserAccId()).DepotId), "",
                                                         productToAdd.GetDiscountForCustomer(this.customerId) * (decimal)QT, (short)0, 0, 0, "");
                    
					cls.Items.Add (item);
				}
			} catch (Exception ex) {
				Loger.StartLog (ex, "");
				Firebase.Crash.FirebaseCrash.Report (ex);
			}

			return cls;
		}


		private void SetupPrice(SmallGridProductViewHolder vh, ClsProducts product) {
			
			try {
				// With no customer discount, Price shows the plain customer price in black, and
				// DiscountedPrice is hidden but keeps its space. Otherwise Price is struck through
				// in the light primary color and DiscountedPrice shows the discounted figure in
				// black. The strike flag is cleared in the first branch because a recycled view
				// may still carry it.
				if (product.GetDiscountForCustomer(customerId) == 0) {
					vh.DiscountedPrice.Visibility = ViewStates.Invisible;
					vh.Price.PaintFlags &= ~PaintFlags.StrikeThruText;
					vh.Price.SetTextColor(new Color (ContextCompat.GetColor (context, Resource.Color.black)));
					vh.Price.Text = product.GetPriceForCustomer (customerId).ToString ("N0");
				} else {
					vh.DiscountedPrice.Visibility = ViewStates.Visible;
					vh.Price.PaintFlags |= PaintFlags.StrikeThruText;
					vh.Price.SetTextColor (new Color(ContextCompat.GetColor (context, Resource.Color.panaPrimaryLight)));
					vh.DiscountedPrice.SetTextColor (new Color(ContextCompat.GetColor(context, Resource.Color.black)));
					vh.Price.Text = product.GetPriceForCustomer (customerId).ToString ("N0");
					vh.DiscountedPrice.Text = product.GetDiscountedPriceForCustomer (customerId).ToString ("N0");
				}
			} catch (Exception ex) {
				Loger.StartLog (ex, "");
				Firebase.Crash.FirebaseCrash.Report (ex);
			}
		}

        public void ChangePriceLevel(ProductPriceLevel level)
        {
        }

        /// <summary>
        /// Explicit implementation, so code holding only an IProductAdapter can force a full
        /// rebind.
        /// </summary>
        void IProductAdapter.NotifyDataSetChanged()
        {
            NotifyDataSetChanged();
        }
    }
}
