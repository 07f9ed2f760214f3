/*
 * Shows a horizontal list of products in a RecyclerView and lets the user build an order (the
 * Factor held by the hosting activity) by changing quantities in each row. Row buttons,
 * number-picker dialogs and the price area all resolve the clicked row's position and product,
 * then update the factor's detail lines through AddQT (relative change) or SetQT (absolute value).
 * After each change the adapter writes the factor back to the activity, redraws the row or the
 * whole list and raises SumChanged so listeners can recompute totals. The list order comes from a
 * sort choice saved in shared preferences, and prices, discounts and price sorting depend on the
 * customer set through SetCustomer.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Request.Animation;
using IXRIVAN.Classes;
using IXRIVAN.Classes.Misc;
using IXRIVAN.DAL;
using IXRIVAN.Enum;
using IXRIVAN.Fragments.Factor;
using IXRIVAN.Interfaces;
using IXRIVAN.ViewAux;
using System;
using IXRIVAN.Fragments;
using System.Linq;
using System.Collections.Generic;
using Firebase.Crash;
using Android.Support.Constraints;

namespace IXRIVAN.Adapters
{
    /// <summary>
    /// Adapter whose rows edit the activity's factor; the context passed in must implement IFactor,
    /// because every read and write of Factor casts it.
    /// </summary>
    class HorizontalFactorProductAdapter : RecyclerView.Adapter, IFilterable, ITotalSum, IProductAdapter, IDependsOnCustomer
    {
        #region Fields

        FragmentActivity ctxt;
        
        /// <summary>
        /// Customer whose prices and discounts are used; stays 0 until SetCustomer is called, so
        /// new factor lines created earlier use customer 0's price.
        /// </summary>
        int customerId;

        /// <summary>
        /// Created lazily by the Filter property and reused afterwards, so it always filters the
        /// list captured at that first call.
        /// </summary>
        ProductFilter filter;
        
        /// <summary>
        /// Parent fragment whose FragmentManager shows the dialogs and which the number picker gets
        /// as its target fragment.
        /// </summary>
        Android.Support.V4.App.Fragment fragmentParent;

        int groupId;

        /// <summary>
        /// The full list kept apart from Items so that filtering always starts from every product,
        /// not from the current filtered view.
        /// </summary>
        List<ClsProducts> originalList;
        
        RecyclerView recycler;

        /// <summary>
        /// Persian (Iran) culture used to format quantity values shown in the rows.
        /// </summary>
        System.Globalization.CultureInfo _culture = System.Globalization.CultureInfo.CreateSpecificCulture("fa-IR");

        #endregion

        #region Constructors

        public HorizontalFactorProductAdapter(Android.Support.V4.App.Fragment fragParent, List<ClsProducts> items, RecyclerView recycler, FragmentActivity ctxt, int groupId)
        {
            try
            {
                fragmentParent = fragParent;
                this.recycler = recycler ?? throw new ArgumentNullException(nameof(recycler));
                // Products start out ordered by Id; a null list stays null instead of being
                // sorted.
                items = items != null ? items.OrderBy(x => x.Id).ToList() : null;
                // Items and originalList refer to the same list at first; later sorting or
                // filtering gives Items a new list and leaves originalList untouched.
                originalList = Items = items;
                this.ctxt = ctxt;
                this.groupId = groupId;
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
                FirebaseCrash.Report(e);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The factor is not stored in the adapter; every get and set goes to the activity, so all
        /// adapters on that activity share the same factor.
        /// </summary>
        private ClsPishFactor Factor
        {
            get { return ((IFactor)ctxt).Factor; }
            set { ((IFactor)ctxt).Factor = value; }
        }

        public override int ItemCount
        {
            get { return Items.Count; }
        }
        
        /// <summary>
        /// Re-sorts because the price sort orders by the customer's price, then redraws every row
        /// so prices and discounts show for the new customer.
        /// </summary>
        public void SetCustomer(int customerId)
        {
            this.customerId = customerId;
            Items = Sort(Items).ToList();
            this.NotifyDataSetChanged();
        }

        #endregion

        #region Implement Interfaces

        /// <summary>
        /// Filter results are handed to this adapter itself, with the group id restricting which
        /// products it works on.
        /// </summary>
        public Filter Filter
        {
            get
            {
                if(filter == null)
                {
                    filter = new ProductFilter(this, originalList, ctxt, groupId);
                }
                return filter;
            }
        }
        
        /// <summary>
        /// The list currently on screen; positions from the RecyclerView index into it, so it must
        /// be replaced only together with a notify call.
        /// </summary>
        public List<ClsProducts> Items { get; set; }

        #endregion

        #region Methods
      
        /// <summary>
        /// Reads the saved sort choice (default NameAsc) and returns a lazy ordering of the given
        /// items; a saved value that matches no case leaves the input order as it is. Callers must
        /// materialize the result, as SetCustomer does with ToList.
        /// </summary>
        public IEnumerable<ClsProducts> Sort(IEnumerable<ClsProducts> items)
        {
            var sortItem = (ProductSort)ctxt.GetSharedPreferences("ixrivan.ixrivan", FileCreationMode.Private).GetInt("productSort", (int)ProductSort.NameAsc);
            switch (sortItem)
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
                    // Price order depends on customerId, so the result changes when the customer
                    // changes.
                    items = items.OrderBy(x => x.GetPriceForCustomer(customerId));
                    break;
                case ProductSort.PriceDesc:
                    items = items.OrderByDescending(x => x.GetPriceForCustomer(customerId));
                    break;
                case ProductSort.InventoryAsc:
                    items = items.OrderBy(x => x.Amount);
                    break;
                case ProductSort.InventoryDesc:
                    items = items.OrderByDescending(x => x.Amount);
                    break;
            }
            return items;
        }

        /// <summary>
        /// Raised through OnInventoryChanged after each quantity change so listeners can recompute
        /// the factor total.
        /// </summary>
        public event EventHandler SumChanged;

        /// <summary>
        /// Adds Count and Count2 to an existing line for the product, or hands off to SetQT to
        /// create one when none exists. For example, with a per-unit discount of 500 and Count 2,
        /// the line's Discount grows by 1000; with Count -1 it shrinks by 500. Lines whose quantity
        /// reaches zero or below are dropped afterwards. On an exception it logs, reports and
        /// returns the factor as far as it was changed.
        /// </summary>
        private ClsPishFactor AddQT(int ID, float Count, float Count2, short VId, ClsPishFactor cls, bool fromEditText, int position)
        {
            try
            {
                var prd = new ClsProducts(ID);
                var Exists = false;
                for (int i = 0; i < cls.Items.Count; i++)
                {
                    if (cls.Items[i].ProductId == ID)
                    {
                        Exists = true;
                        cls.Items[i].Quantity += Count;
                        cls.Items[i].Vid = VId;
                        cls.Items[i].V2Qt += Count2;
                        cls.Items[i].Discount = cls.Items[i].Discount + (prd.GetDiscountForCustomer(customerId) * (decimal)Count);
                        var a = cls.Items[i].Quantity;
                        break;
                    }
                }
                // SetQT only adds a line for a positive quantity, so a decrease on a product not
                // yet in the factor changes nothing.
                if (!Exists)
                    cls = SetQT(ID, Count, Count2, VId, cls);
                // Replaces the Items list with a new filtered list, which removes lines that were
                // decreased to zero or below.
                cls.Items = cls.Items.Where(e => e.Quantity > 0).ToList();
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
                FirebaseCrash.Report(e);
            }
            return cls;
        }

        /// <summary>
        /// Handles the primary-unit plus and minus buttons; the direction is taken from whether the
        /// button text contains "+".
        /// </summary>
        private void btn_qt_click(object sender, EventArgs ea)
        {
            try
            {
                // The button is expected two levels below the row's root view; the row is needed
                // to find its view holder and adapter position.
                View view = (View)(sender as View).Parent.Parent;

                var vh = recycler.GetChildViewHolder(view) as ProductsFactorViewHolder;
                var position = recycler.GetChildAdapterPosition(view);
                var x = Factor;
                IXRIVAN.ViewAux.PersianTextView tv = (IXRIVAN.ViewAux.PersianTextView)sender;
                var prd = Items[position];
                int ID;
                // The product id comes from the tag that OnBindViewHolder stored under the
                // button's own view id.
                int.TryParse((((TextView)sender).GetTag(((TextView)sender).Id)).ToString(), out ID);
                if (((TextView)sender).Text.Contains("+"))
                {
                    // For a product with a second unit, each primary step also moves the
                    // second-unit count by 1/V2Qt. With V2Qt 12, one press adds 1 to Quantity and
                    // about 0.083 to the line's V2Qt.
                    if (prd.V2Id > 0 && prd.V2Qt > 0f)
                    {
                        x = AddQT(ID, 1, 1f / prd.V2Qt, prd.V2Id, x, false, position);
                    }
                    else
                    {
                        x = AddQT(ID, 1f, 0, 0, x, false, position);
                    }
                }
                else
                {
                    if (prd.V2Id > 0 && prd.V2Qt > 0f)
                    {
                        x = AddQT(ID, -1, -1f / prd.V2Qt, prd.V2Id, x, false, position);
                    }
                    else
                    {
                        x = AddQT(ID, -1, 0, 0, x, false, position);
                    }
                }
                var temp =
                    from e in x.Items
                    where e.ProductId == ID
                    select e;
                if (temp.Any())
                {
                    if (prd.V2Id > 0 && prd.V2Qt > 0f)
                    {
                        // The second-unit display is derived from the primary quantity: Quantity 6
                        // with V2Qt 12 shows 0.50.
                        vh.Value2.Post(() => vh.Value2.Text = (temp.ToList()[0].Quantity / (double)prd.V2Qt).ToString("N2", _culture));
                    }
                }
                else
                {
                    if (prd.V2Id > 0 && prd.V2Qt > 0f)
                    {
                        // No line is left for the product, so the second-unit display falls back
                        // to zero.
                        vh.Value2.Post(() => vh.Value2.Text = 0.ToString("N2"));
                    }
                }
                // Writes the changed factor back to the activity before the row is redrawn,
                // because OnBindViewHolder reads quantities from Factor.
                Factor = x;
                NotifyItemChanged(position);
                OnInventoryChanged(new EventArgs());
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
                FirebaseCrash.Report(e);
            }
        }

        /// <summary>
        /// Handles the second-unit plus and minus buttons: one second-unit step equals V2Qt primary
        /// units, so with V2Qt 12 a press changes Quantity by 12 and the second-unit count by 1.
        /// </summary>
        private void DecInc2_Click(object sender, EventArgs e)
        {
            try
            {
                View view = (View)(sender as View).Parent.Parent;

                var vh = recycler.GetChildViewHolder(view) as ProductsFactorViewHolder;
                var position = recycler.GetChildAdapterPosition(view);

                var prd = Items[position];

                var x = Factor;
                var tv = (PersianTextView)sender;
                int ID = 0;
                Int32.TryParse((((TextView)sender).GetTag(((TextView)sender).Id)).ToString(), out ID);
                if (((TextView)sender).Text.Contains("+"))
                {
                    x = AddQT(ID, prd.V2Qt, 1f, prd.V2Id, x, false, position);
                }
                else
                {
                    x = AddQT(ID, -prd.V2Qt, -1, prd.V2Id, x, false, position);
                }
                var temp =
                    from it in x.Items
                    where it.ProductId == ID
                    select it;
                if (temp.Any())
                {
                    if (prd.V2Qt != 0f)
                    {
                        // Shows the new primary quantity; when the line was removed, the display
                        // is reset to 0 below.
                        vh.Value.Post(() => vh.Value.Text = temp.ToList()[0].Quantity.ToString("N", _culture));
                    }
                }
                else
                {
                    if (prd.V2Qt != 0f)
                    {
                        vh.Value.Post(() => vh.Value.Text = 0.ToString());
                    }
                }
                Factor = x;
                NotifyItemChanged(position);
                OnInventoryChanged(new EventArgs());
            }
            catch (Exception es)
            {
                Loger.StartLog(es);
                FirebaseCrash.Report(es);
            }
        }

        /// <summary>
        /// Drops event subscribers and list references before the base dispose so they are no
        /// longer held by this adapter.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            SumChanged = null;
            originalList = null;
            Items = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Receives the number picker's result, which is an absolute amount: SetQT overwrites the
        /// line (or removes it for zero) in the factor the dialog sent back, which then becomes the
        /// activity's factor.
        /// </summary>
        private void Frag_OnValueChanged(object sender, ProductValueChangedEventArgs e)
        {
            Factor = SetQT(e.ProductId, e.Qt, e.Qt2, e.vId, e.Pishfactor);
            OnInventoryChanged(new EventArgs());
            // Refreshes every row because the changed product's position is not known here.
            this.NotifyDataSetChanged();
        }

        /// <summary>
        /// Uses the product Id as the stable item id; returns 0 if the position cannot be read.
        /// </summary>
        public override long GetItemId(int position)
        {
            try
            {
                return Items[position].Id;
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
                FirebaseCrash.Report(e);
                return 0;
            }
        }

        /// <summary>
        /// Opens the product detail dialog for the row's product, resolving the row the same way
        /// the quantity buttons do.
        /// </summary>
        private void Image_Click(object sender, EventArgs e)
        {
            try
            {
                View view = (View)(sender as View).Parent.Parent;

                var position = recycler.GetChildAdapterPosition(view);
                ProductDetailDialogFragment.NewInstance(Items[position].Id).Show(ctxt.SupportFragmentManager, "productDetail");
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Fills a row from the product at this position and from the activity's factor; the
        /// quantity shown is that of the factor line, not the product's stock.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as ProductsFactorViewHolder;

            var item = Items[position];
            try
            {


                vh.Code.Text = item.IdProducts;
                // Each control keeps the product id as a tag under its own view id; the click
                // handlers parse it back from there.
                vh.Decrease.SetTag(vh.Decrease.Id, item.Id.ToString());
                vh.Increase.SetTag(vh.Increase.Id, item.Id.ToString());
                vh.Value.SetTag(vh.Value.Id, item.Id.ToString());
                vh.Decrease2.SetTag(vh.Decrease2.Id, item.Id.ToString());
                vh.Increase2.SetTag(vh.Increase2.Id, item.Id.ToString());
                vh.Value2.SetTag(vh.Value2.Id, item.Id.ToString());

                // Recycled rows are refilled on every bind, so nothing here may rely on values
                // left over from a previous product.
                vh.EditIcon.SetColorFilter(Color.DarkOrange);
                vh.Name.Text = item.Name;

                vh.Inventory.Text = item.Amount.ToString(_culture);

                SetupPrice(vh, item);

                // Second-unit controls appear only when the product has a second unit with a
                // positive conversion factor; in that case the label stays plain because the
                // amount is shown in the separate Inventory view.
                if (item.V2Id > 0 && item.V2Qt > 0f)
                {
                    vh.Increase2.Visibility = ViewStates.Visible;
                    vh.Decrease2.Visibility = ViewStates.Visible;
                    vh.Value2.Visibility = ViewStates.Visible;
                    vh.InventoryLabel.Text = "موجودی";
                }
                else
                {
                    vh.Increase2.Visibility = ViewStates.Gone;
                    vh.Decrease2.Visibility = ViewStates.Gone;
                    vh.Value2.Visibility = ViewStates.Gone;
                    vh.InventoryLabel.Text = "موجودی: " + item.Amount.ToString(_culture);
                }
                // FirstOrDefault yields 0 when the product has no factor line, so rows not in the
                // order show zero.
                vh.Value.Text = (from e in Factor.Items where e.ProductId == item.Id select e.Quantity).FirstOrDefault().ToString("N", System.Globalization.CultureInfo.CreateSpecificCulture("fa-IR"));
                // Second-unit value is quantity divided by V2Qt; for example 24 units with V2Qt 12
                // shows 2.00.
                vh.Value2.Text = (from e in Factor.Items where e.ProductId == item.Id select ((double)e.Quantity / item.V2Qt)).FirstOrDefault().ToString("N2", System.Globalization.CultureInfo.CreateSpecificCulture("fa-IR"));
                vh.Image.SetTag(vh.Image.Id, item.Id.ToString());
                if (!string.IsNullOrEmpty(item.Pic))
                {
                    // Loads the product picture from local storage, showing a tenth-size thumbnail
                    // first; products without a picture get the default drawable.
                    Glide.With(ctxt)
                          .Load(new Java.IO.File(Images.ImagePath(galtemex.FileManagement.FileManagment_Parts.Pic_PRD, item.Pic)))
                          .Thumbnail(0.1f)
                          .Into(vh.Image);
                }
                else
                {
                    Glide.With(ctxt)
                          .Load(Resource.Drawable.defaultm)
                          .Into(vh.Image);
                }
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
                FirebaseCrash.Report(e);
            }
        }

        /// <summary>
        /// Inflates a row and subscribes the click handlers once per created view; since handlers
        /// look up the position at click time, recycling the view does not need them to be rebound.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Setup the view holder and create the view
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ProductListRow, parent, false);

            var v1Decrease = itemView.FindViewById<PersianTextView>(Resource.Id.Product_decrease_v1);
            var v1Increase = itemView.FindViewById<PersianTextView>(Resource.Id.Product_increase_v1);
            var v2Decrease = itemView.FindViewById<PersianTextView>(Resource.Id.Product_decrease_v2);
            var v2Increase = itemView.FindViewById<PersianTextView>(Resource.Id.Product_increase_v2);
            var v1Value = itemView.FindViewById<PersianTextView>(Resource.Id.Product_value_v1);
            var v2Value = itemView.FindViewById<PersianTextView>(Resource.Id.Product_value_v2);
            var productImage = itemView.FindViewById<ImageView>(Resource.Id.productImage);
            var priceContainer = itemView.FindViewById<ConstraintLayout>(Resource.Id.priceContainer);

            v1Increase.Click += btn_qt_click;
            v1Decrease.Click += btn_qt_click;
            v2Increase.Click += DecInc2_Click;
            v2Decrease.Click += DecInc2_Click;
            v1Value.Click += Value_Click;
            v2Value.Click += Value2_Click;
            productImage.Click += Image_Click;
            priceContainer.Click += PriceContainer_Click;

            var vh = new ProductsFactorViewHolder(itemView);
            return vh;
        }

        public void ChangePriceLevel(ProductPriceLevel level)
        {
        }

        /// <summary>
        /// Explicit IProductAdapter member that forwards to the RecyclerView's full refresh.
        /// </summary>
        void IProductAdapter.NotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
        }

        protected void OnInventoryChanged(EventArgs e)
        {
            SumChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Opens the factor item dialog for the row's product, passing its existing factor line or,
        /// if there is none, a new line holding only the product id and the user's depot.
        /// </summary>
        private void PriceContainer_Click(object sender, EventArgs e)
        {
            try
            {
                View view = (View)(sender as View).Parent.Parent;

                var position = recycler.GetChildAdapterPosition(view);

                var detail =
                    from x in Factor.Items
                    where x.ProductId == Items[position].Id
                    select x;
                ClsPishfactorDetails item;
                if (detail.Count() == 0)
                {
                    item = new ClsPishfactorDetails();
                    item.ProductId = Items[position].Id;
                    // The depot comes from the logged-in user's account, taken as an absolute
                    // value and stored as a short.
                    item.DepotId = (short)Math.Abs(new ClsUser(LoginInfo.GetUserAccId()).DepotId);
                }
                else
                {
                    item = detail.First();
                }
                FactorItemDialogFragment.NewInstance(item, customerId).Show(fragmentParent.FragmentManager, "detailPicker");
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Sets the product's line to absolute amounts: a positive QT overwrites the existing
        /// line's quantities and recomputes Discount as per-unit discount times QT, QT 0 removes
        /// the line, and a missing line is created only when QT is positive.
        /// </summary>
        private ClsPishFactor SetQT(int ID, float QT, float QT2, short VId, ClsPishFactor cls)
        {
            try
            {
                var prd = new ClsProducts(ID);
                var Exists = false;
                for (int i = 0; i < cls.Items.Count; i++)
                {
                    if ((cls.Items[i].ProductId == ID) && QT > 0)
                    {
                        cls.Items[i].Quantity = QT;
                        cls.Items[i].Vid = VId;
                        cls.Items[i].V2Qt = QT2;
                        cls.Items[i].Discount = (prd.GetDiscountForCustomer(customerId) * (decimal)QT);
                        Exists = true;
                        break;
                    }
                    else if ((cls.Items[i].ProductId == ID) && QT == 0)
                    {
                        cls.Items.RemoveAt(i);
                    }
                }
                if (!Exists && QT > 0)
                {
                    // A new line takes the customer's current price, the user's depot, the
                    // discount for the whole quantity, and the unit id and second-unit amount
                    // given.
                    var itm = new ClsPishfactorDetails(0, ID, QT, prd.GetPriceForCustomer(customerId), (short)Math.Abs(new ClsUser(LoginInfo.GetUserAccId()).DepotId), "", (prd.GetDiscountForCustomer(customerId) * (decimal)QT), VId, QT2, 0, "");
                    cls.Items.Add(itm);
                }
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
                FirebaseCrash.Report(e);
            }
            return cls;
        }

        /// <summary>
        /// Shows only the customer price when there is no discount; otherwise shows the customer
        /// price struck through next to the discounted price.
        /// </summary>
        private void SetupPrice(ProductsFactorViewHolder vh, ClsProducts product)
        {
            if (product.GetDiscountForCustomer(customerId) == decimal.Zero)
            {
                // Invisible keeps the discounted price's space in the layout, and the
                // strike-through flag is cleared because a recycled row may still carry it from a
                // discounted product.
                vh.DiscountedPrice.Visibility = ViewStates.Invisible;
                vh.Price.PaintFlags &= ~Android.Graphics.PaintFlags.StrikeThruText;
                vh.Price.SetTextColor(new Color(ContextCompat.GetColor(ctxt, Resource.Color.abc_input_method_navigation_guard)));
                vh.Price.Text = product.GetPriceForCustomer(customerId).ToString("N0");
            }
            else
            {
                vh.DiscountedPrice.Visibility = ViewStates.Visible;
                vh.Price.PaintFlags = vh.Price.PaintFlags | Android.Graphics.PaintFlags.StrikeThruText;
                vh.Price.SetTextColor(new Color(ContextCompat.GetColor(ctxt, Resource.Color.abc_input_method_navigation_guard_dark)));
                vh.DiscountedPrice.SetTextColor(new Color(ContextCompat.GetColor(ctxt, Resource.Color.abc_input_method_navigation_guard)));
                vh.Price.Text = product.GetPriceForCustomer(customerId).ToString("N0");
                vh.DiscountedPrice.Text = product.GetDiscountedPriceForCustomer(customerId).ToString("N0");
            }
        }

        /// <summary>
        /// Opens the number picker for the primary unit, passing the current factor; the chosen
        /// amount comes back through Frag_OnValueChanged.
        /// </summary>
        private void Value_Click(object sender, EventArgs e)
        {
            try
            {
                View view = (View)(sender as View).Parent.Parent;

                var vh = recycler.GetChildViewHolder(view) as ProductsFactorViewHolder;
                var position = recycler.GetChildAdapterPosition(view);
                int ID = 0;
                Int32.TryParse((vh.Value2.GetTag(vh.Value2.Id)).ToString(), out ID);
                var np = NumberPickerDialogFragment.NewInstance(ID, Items[position].V2Id, Factor, NumberPickerDialogFragment.VahedSelect.V1);
                np.SetTargetFragment(fragmentParent, 0);
                np.OnValueChanged += Frag_OnValueChanged;
                np.Show(fragmentParent.FragmentManager, "numberPicker");
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Same as Value_Click but opens the number picker for the second unit.
        /// </summary>
        private void Value2_Click(object sender, EventArgs e)
        {
            try
            {
                View view = (View)(sender as View).Parent.Parent;

                var vh = recycler.GetChildViewHolder(view) as ProductsFactorViewHolder;
                var position = recycler.GetChildAdapterPosition(view);
                int productId = 0;
                Int32.TryParse((vh.Value2.GetTag(vh.Value2.Id)).ToString(), out productId);
                var np = NumberPickerDialogFragment.NewInstance(productId, Items[position].V2Id, Factor, NumberPickerDialogFragment.VahedSelect.V2);
                np.SetTargetFragment(fragmentParent, 0);
                np.OnValueChanged += Frag_OnValueChanged;
                np.Show(fragmentParent.FragmentManager, "numberPicker");
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        private static object ob = new object();

        /// <summary>
        /// Holds references to a row's views, looked up once when the row is created so binding
        /// does not search the layout again.
        /// </summary>
        class ProductsFactorViewHolder : RecyclerView.ViewHolder
        {
            public ProductsFactorViewHolder(View view) : base(view)
            {
                Decrease = view.FindViewById<PersianTextView>(Resource.Id.Product_decrease_v1);
                Increase = view.FindViewById<PersianTextView>(Resource.Id.Product_increase_v1);
                Value = view.FindViewById<PersianTextView>(Resource.Id.Product_value_v1);
                Decrease2 = view.FindViewById<PersianTextView>(Resource.Id.Product_decrease_v2);
                Increase2 = view.FindViewById<PersianTextView>(Resource.Id.Product_increase_v2);
                Value2 = view.FindViewById<PersianTextView>(Resource.Id.Product_value_v2);
                Name = view.FindViewById<PersianTextView>(Resource.Id.Product_row_name);
                Code = view.FindViewById<PersianTextView>(Resource.Id.productCode);
                Image = view.FindViewById<ImageView>(Resource.Id.productImage);
                Price = view.FindViewById<PersianTextView>(Resource.Id.price);
                DiscountedPrice = view.FindViewById<PersianTextView>(Resource.Id.discountedPrice);
                Inventory = view.FindViewById<PersianTextView>(Resource.Id.inventory);
                InventoryLabel = view.FindViewById<PersianTextView>(Resource.Id.inventoryV1);
                EditIcon = view.FindViewById<ImageView>(Resource.Id.editIcon);
                PriceContainer = view.FindViewById<ConstraintLayout>(Resource.Id.priceContainer);

            }
            public PersianTextView Decrease { get; set; }
            public PersianTextView Increase { get; set; }
            public PersianTextView Value { get; set; }
            public PersianTextView Decrease2 { get; set; }
            public PersianTextView Increase2 { get; set; }
            public PersianTextView Value2 { get; set; }
            public PersianTextView Name { get; set; }
            public ImageView Image { get; set; }
            public PersianTextView Price { get; set; }
            public PersianTextView DiscountedPrice { get; }
            public PersianTextView Inventory { get; set; }
            public PersianTextView InventoryLabel { get; set; }
            public ImageView EditIcon { get; set; }
            public ConstraintLayout PriceContainer { get; set; }
            public PersianTextView Code { get; set; }
        }
        #endregion
    }
}
