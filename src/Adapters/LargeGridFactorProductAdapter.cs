/*
 * Shows a grid of products in a RecyclerView and lets the user set ordered quantities per product,
 * in a main unit and, where the product defines one, a second unit. The quantities live as line
 * items in the ClsPishFactor exposed by the host activity through IFactor. Each click reads
 * Factor, changes it through AddQT (relative steps) or SetQT (absolute values), writes it back,
 * and raises SumChanged so listeners can recompute totals. Click handlers are wired once per
 * created row and find their product from the clicked view's grandparent row and the product id
 * stored in the view's tag. Prices, discounts and price sorting depend on customerId, so
 * SetCustomer re-sorts and rebinds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Android.Content;
using Android.Graphics;
using Android.Support.Constraints;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Com.Bumptech.Glide;
using Firebase.Crash;
using Java.IO;
using IXRIVAN.Classes;
using IXRIVAN.Classes.Misc;
using IXRIVAN.DAL;
using IXRIVAN.Fragments;
using IXRIVAN.Fragments.Factor;
using IXRIVAN.Interfaces;
using IXRIVAN.galtemex.FileManagement;
using IXRIVAN.ViewAux;
using static IXRIVAN.Fragments.NumberPickerDialogFragment;

namespace IXRIVAN.Adapters
{
    internal class LargeGridFactorProductAdapter : RecyclerView.Adapter, IFilterable, IProductAdapter, ITotalSum, IDependsOnCustomer
    {
        #region Fields
        /// <summary>
        /// Host activity; it is cast to IFactor for the shared line items and to AppCompatActivity
        /// for dialogs, so it must implement both.
        /// </summary>
        private FragmentActivity context;

        /// <summary>
        /// Stays 0 until SetCustomer is called; every price and discount lookup uses it.
        /// </summary>
        private int customerId;
        private int groupId;
        
        /// <summary>
        /// Created lazily by the Filter getter and then reused.
        /// </summary>
        private ProductFilter filter;

        /// <summary>
        /// Target fragment and fragment manager for the number picker dialogs.
        /// </summary>
        private Fragment fragmentParent;

        /// <summary>
        /// List captured at construction and handed to the filter as its source; Items holds what
        /// is currently displayed.
        /// </summary>
        private List<ClsProducts> originalList;
        
        private RecyclerView recycler;

        /// <summary>
        /// Used only for the quantity counters; prices are formatted with "N0" in the current
        /// thread culture instead.
        /// </summary>
        private readonly CultureInfo culture = CultureInfo.CreateSpecificCulture("fa-IR");
        #endregion

        #region CTOR
        /// <summary>
        /// Any exception is logged and reported rather than thrown, so a failure can leave later
        /// fields unassigned and the adapter half-built.
        /// </summary>
        public LargeGridFactorProductAdapter(IEnumerable<ClsProducts> products, FragmentActivity context, RecyclerView recycler, Fragment fragmentParent, int groupId)
        {
            try
            {
                this.context = context;
                this.fragmentParent = fragmentParent;
                // Both fields start out referring to the same List instance, so changes made to
                // that list before Items is replaced show up in originalList as well.
                this.originalList = Items = products.ToList();
                this.recycler = recycler;
                this.groupId = groupId;
            }
            catch(Exception exp)
            {
                Loger.StartLog(exp);
                FirebaseCrash.Report(exp);
            }
        }

        #endregion


        /// <summary>
        /// Counts the displayed list (Items), not the original one, so filtering and sorting decide
        /// how many rows appear.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                return Items.Count;
            }
        }

        /// <summary>
        /// The line items are not stored here but read from and written back to the activity, so
        /// other views that share it see the same state.
        /// </summary>
        public ClsPishFactor Factor
        {
            get => ((IFactor)context).Factor;
            set => ((IFactor)context).Factor = value;
        }

        /// <summary>
        /// Price sorts depend on the customer, so the list is re-sorted with the new id and every
        /// row is rebound to refresh prices and discounts.
        /// </summary>
        public void SetCustomer(int customerId)
        {
            this.customerId = customerId;
            Items = Sort(Items).ToList();
            NotifyDataSetChanged();
        }

        /// <summary>
        /// The filter receives this adapter and the construction-time list, so it always filters
        /// from the full set rather than from an already filtered Items.
        /// </summary>
        public Filter Filter
        {
            get
            {
                if (filter == null)
                {
                    filter = new ProductFilter(this, originalList, context,groupId);
                }
                return filter;
            }
        }

        public delegate void ClickEventHandler(int PRDID, ImageView IMG);

        public List<ClsProducts> Items { get; set; }
        /// <summary>
        /// Reads the chosen order from the "productSort" key of the app's shared preferences and
        /// defaults to NameAsc; a stored value that matches no case returns the items in their
        /// given order.
        /// </summary>
        public IEnumerable<ClsProducts> Sort(IEnumerable<ClsProducts> items)
        {
            var activity = context;
            // The stored int is cast straight to the enum, so it must match ProductSort's numeric
            // values.
            switch ((Enum.ProductSort)activity.GetSharedPreferences("ixrivan.ixrivan", FileCreationMode.Private).GetInt("productSort", (int)Enum.ProductSort.NameAsc))
            {
                case Enum.ProductSort.NameAsc:
                    items = items.OrderBy(x => x.Name);
                    break;
                case Enum.ProductSort.NameDesc:
                    items = items.OrderByDescending(x => x.Name);
                    break;
                case Enum.ProductSort.CodeAsc:
                    items = items.OrderBy(x => x.GetIdProduct());
                    break;
                case Enum.ProductSort.CodeDesc:
                    items = items.OrderByDescending(x => x.GetIdProduct());
                    break;
                case Enum.ProductSort.PriceAsc:
                    // Orders by the price for the current customerId, so the result changes when
                    // SetCustomer changes the customer.
                    items = items.OrderBy(x => x.GetPriceForCustomer(customerId));
                    break;
                case Enum.ProductSort.PriceDesc:
                    items = items.OrderByDescending(x => x.GetPriceForCustomer(customerId));
                    break;
                case Enum.ProductSort.InventoryAsc:
                    items = items.OrderBy(x => x.Amount);
                    break;
                case Enum.ProductSort.InventoryDesc:
                    items = items.OrderByDescending(x => x.Amount);
                    break;
            }
            return items;
        }

        #region InventoryChangeEventCatcher
        public event EventHandler SumChanged;
        #endregion

        #region Methods ADD SET Clean
        /// <summary>
        /// Applies a relative change: Count and Count2 are added to an existing line, or, if the
        /// product has no line yet, SetQT creates one. Example: a line with Quantity 1 and a minus
        /// step of -1 ends at 0 and is removed by the final Where.
        /// </summary>
        private ClsPishFactor AddQT(int ID, float Count,float Count2,short VId, ClsPishFactor cls, bool fromEditText, int position)
        {
            try
            {
                // Loads the product to get the per-unit discount for the current customer.
                var prd = new ClsProducts(ID);

                var hasValue = false;
                for (int i = 0; i < cls.Items.Count; i++)
                {
                    if (cls.Items[i].ProductId == ID)
                    {
                        hasValue = true;
                        cls.Items[i].Quantity += Count;
                        cls.Items[i].V2Qt += Count2;
                        cls.Items[i].Vid = VId;
                        // The discount grows with the quantity step; with a per-unit discount of
                        // 500 and Count 1, Discount rises by 500, and a step of -1 lowers it by
                        // 500.
                        cls.Items[i].Discount += prd.GetDiscountForCustomer(customerId) * (decimal) Count;
                        break;
                    }
                }
                if (!hasValue)
                {
                    // SetQT adds a line only when Count is positive, so a minus step on a product
                    // not yet ordered leaves the items unchanged.
                    cls = SetQT(ID, Count, Count2, VId, cls);
                }
                // Drops every line whose quantity has fallen to zero or below, so counters can't
                // show negative quantities.
                cls.Items = cls.Items.Where(e => e.Quantity > 0).ToList();
            }
            catch (Exception exp)
            {
                Loger.StartLog(exp);
                FirebaseCrash.Report(exp);
            }

            // On an exception the partly updated instance is still returned and written back by
            // the caller.
            return cls;
        }


        /// <summary>
        /// Clears the event subscribers and both lists before the base dispose; the adapter should
        /// not be bound afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            SumChanged = null;
            originalList = null;
            Items = null;
            base.Dispose(disposing);
        }

        
        /// <summary>
        /// Picker results are absolute values, so SetQT replaces the quantity instead of adding to
        /// it, and then only the row of that product is rebound.
        /// </summary>
        private void Frag_OnValueChanged(object sender, ProductValueChangedEventArgs e)
        {
            try
            {
                Factor = SetQT(e.ProductId, e.Qt, e.Qt2, e.vId, e.Pishfactor);
                OnInventoryChanged(new EventArgs());
                NotifyItemChanged(Items.FindIndex(x => x.Id == e.ProductId));
            }
            catch (Exception exp)
            {
                Loger.StartLog(exp);
            }
        }

        /// <summary>
        /// Handles the main-unit plus and minus buttons, which share this handler; the button's
        /// text decides the direction.
        /// </summary>
        private void IncDec_Click(object sender, EventArgs ea)
        {
            try
            {
                // The button sits two levels below the row's root view, which RecyclerView needs
                // to resolve the holder and its adapter position.
                var v = (((View) sender).Parent.Parent as View);

                var vh = recycler.GetChildViewHolder(v) as MediumGridProductViewHolder;
                var position = recycler.GetChildAdapterPosition(((View) sender).Parent.Parent as View);
                var prd = Items[position];
                var fac = Factor;

                var tv = (PersianTextView)sender;
                int ID;
                // OnBindViewHolder stores the product id as the tag under the button's own view
                // id; if parsing fails ID stays 0.
                int.TryParse(tv.GetTag(tv.Id).ToString(), out ID);

                if (((TextView)sender).Text.Contains("+"))
                {
                    // For products with a second unit, one main unit equals 1/V2Qt second units.
                    // Example: V2Qt 12 makes a plus step add 1 to Quantity and about 0.0833 to the
                    // line's V2Qt.
                    if (prd.V2Id > 0 && prd.V2Qt > 0)
                        fac = AddQT(ID, 1, 1.0f / prd.V2Qt, prd.V2Id, fac, false, position);
                    else
                        fac = AddQT(ID, 1, 0, 0, fac, false, position);
                }
                else
                {
                    if (prd.V2Id > 0 && prd.V2Qt > 0)
                        fac = AddQT(ID, -1, -(1.0f / prd.V2Qt), prd.V2Id, fac, false, position);
                    else
                        fac = AddQT(ID, -1, 0, 0, fac, false, position);
                }

                // The counter is refreshed by hand through Post instead of rebinding the row; the
                // second counter shows Quantity / V2Qt, so a Quantity of 24 with V2Qt 12 shows
                // 2.00.
                var temp = fac.Items.Where(x => x.ProductId == ID).ToList();
                if (temp.Count > 0)
                {
                    if(prd.V2Id >0)
                        vh.OrderCount2.Post(() => vh.OrderCount2.Text =
                            (temp[0].Quantity / prd.V2Qt).ToString("N2", culture));

                }
                else if (prd.V2Id > 0 && prd.V2Qt > 0)
                {
                    vh.OrderCount2.Post(() => vh.OrderCount2.Text =
                                                (0).ToString("N2", culture));
                }
                Factor = fac;
                OnInventoryChanged(new EventArgs());
            }
            catch (Exception exp)
            {
                Loger.StartLog(exp);
                FirebaseCrash.Report(exp);
            }
        }
        /// <summary>
        /// Handles the second-unit plus and minus buttons: one second unit moves the main quantity
        /// by V2Qt. Example: V2Qt 12 makes plus add 12 to Quantity and 1 to the line's V2Qt.
        /// </summary>
        private void IncDec2_Click(object sender, EventArgs ea)
        {
            try
            {
                var v = (((View) sender).Parent.Parent as View);

                var vh = recycler.GetChildViewHolder(v) as MediumGridProductViewHolder;
                var position = recycler.GetChildAdapterPosition(((View) sender).Parent.Parent as View);
                var fac = Factor;
                var tv = (PersianTextView)sender;
                var prd = Items[position];
                int ID=0;
                int.TryParse(tv.GetTag(tv.Id).ToString(), out ID);

                if (((TextView)sender).Text.Contains("+"))
                {
                    fac = AddQT(ID, prd.V2Qt, 1, prd.V2Id, fac, false, position);
                }
                else
                {
                    fac = AddQT(ID, -prd.V2Qt, -1, prd.V2Id, fac, false, position);
                }

                var temp = fac.Items.Where(x => x.ProductId == ID).ToList();
                if (temp.Count > 0)
                {
                    // The main counter is set through Post, and the row is also rebound below,
                    // which rewrites both counters from the updated Factor.
                    if(prd.V2Qt != 0)
                        vh.OrderCount.Post(() => vh.OrderCount.Text = temp[0].Quantity.ToString("N", culture));

                }
                else if (prd.V2Qt != 0)
                {
                    vh.OrderCount.Post(() => vh.OrderCount.Text = (0).ToString());
                }

                Factor = fac;
                NotifyItemChanged(position);
                OnInventoryChanged(new EventArgs());
            }
            catch (Exception exp)
            {
                Loger.StartLog(exp);
                FirebaseCrash.Report(exp);
            }
        }

        /// <summary>
        /// Fills a row from Items[position] and the current Factor; any exception is logged and the
        /// row is left partly filled.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                var vh = holder as MediumGridProductViewHolder;
                var item = Items[position];

                // Each button's tag, keyed by its own view id, carries the product id that the
                // click handlers parse.
                vh.Minus.SetTag(vh.Minus.Id,item.Id.ToString());
                vh.Plus.SetTag(vh.Plus.Id, item.Id.ToString());
                vh.OrderCount.SetTag(vh.OrderCount.Id, item.Id.ToString());

                vh.Minus2.SetTag(vh.Minus2.Id,item.Id.ToString());
                vh.Plus2.SetTag(vh.Plus2.Id,item.Id.ToString());
                vh.OrderCount2.SetTag(vh.OrderCount2.Id,  item.Id.ToString());

                SetupPrice(vh, item);

                vh.EditIcon.SetColorFilter(Color.DarkOrange);

                vh.Name.Text = item.Name;
                // Second-unit controls are shown only when the product has both a second-unit id
                // and a positive conversion quantity; otherwise the description takes their place.
                // Invisible keeps their layout space.
                if (item.V2Id > 0 && item.V2Qt > 0)
                {
                    vh.Minus2.Visibility = ViewStates.Visible;
                    vh.Plus2.Visibility = ViewStates.Visible;
                    vh.OrderCount2.Visibility = ViewStates.Visible;
                    vh.Description.Visibility = ViewStates.Gone;
                }
                else
                {
                    vh.Minus2.Visibility = ViewStates.Invisible;
                    vh.Plus2.Visibility = ViewStates.Invisible;
                    vh.OrderCount2.Visibility = ViewStates.Invisible;
                    vh.Description.Visibility = ViewStates.Visible;
                }
                vh.Description.Text = item.Description;
                // FirstOrDefault yields 0 when the product has no line, so unordered products show
                // zero.
                vh.OrderCount.Text = Factor.Items.Where(e => e.ProductId == item.Id).Select(e => e.Quantity).FirstOrDefault().ToString("N", culture);
                // The second-unit counter is derived from the main quantity, so the two always
                // agree.
                vh.OrderCount2.Text = Factor.Items.Where(e => e.ProductId == item.Id).Select(e => e.Quantity/item.V2Qt).FirstOrDefault().ToString("N2", culture);

                if (!string.IsNullOrEmpty(item.Pic))
                {
                    // Local image file under the product picture folder; Thumbnail(0.1f) first
                    // loads a one-tenth size preview.
                    Glide.With(context).Load(new File(Images.ImagePath(FileManagment_Parts.Pic_PRD, item.Pic))).Thumbnail(0.1f).Into(vh.ProductImage);
                }
                else
                {
                    Glide.With(context).Load(Resource.Drawable.ic_cart).Into(vh.ProductImage);
                }

            }
            catch (Exception exp)
            {
                Loger.StartLog(exp);
                FirebaseCrash.Report(exp);
            }
        }

        /// <summary>
        /// Click handlers are attached here, once per created view, and not in OnBindViewHolder, so
        /// recycled rows don't collect duplicate subscriptions; the handlers find the bound product
        /// at click time.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.large_grid_factor_row, parent, false);

            var productImage = itemView.FindViewById<ImageView>(Resource.Id.productImage);

            var plus = itemView.FindViewById<PersianTextView>(Resource.Id.middleFragment_IncreaseButton);
            var minus = itemView.FindViewById<PersianTextView>(Resource.Id.middleFragment_DecreaseButton);
            var orders = itemView.FindViewById<PersianTextView>(Resource.Id.middleFragment_OrderCount);

            var plus2 = itemView.FindViewById<PersianTextView>(Resource.Id.middleFragment_IncreaseButton2);
            var minus2 = itemView.FindViewById<PersianTextView>(Resource.Id.middleFragment_DecreaseButton2);
            var orders2 = itemView.FindViewById<PersianTextView>(Resource.Id.middleFragment_OrderCount2);

            var priceContainer = itemView.FindViewById<ConstraintLayout>(Resource.Id.middleFragment_Price_Container);

            plus.Click += IncDec_Click;
            minus.Click += IncDec_Click;

            plus2.Click += IncDec2_Click;
            minus2.Click += IncDec2_Click;

            orders.Click += OrderCount_Click;
            orders2.Click += OrderCount2_Click;

            priceContainer.Click += PriceContainer_Click;
            productImage.Click += ProductImage_Click;

            return new MediumGridProductViewHolder(itemView);
        }

        #endregion Methods ADD SET  & Clean

        /// <summary>
        /// Raises SumChanged after every quantity change so totals elsewhere can be recomputed.
        /// </summary>
        protected void OnInventoryChanged(EventArgs e)
        {
            SumChanged?.Invoke(this, e);
        }

        #region ViewHolder

        /// <summary>
        /// Holds the row's views so binding doesn't repeat FindViewById; it looks up the same ids
        /// that OnCreateViewHolder uses to attach handlers.
        /// </summary>
        private class MediumGridProductViewHolder : RecyclerView.ViewHolder
        {
            public MediumGridProductViewHolder(View itemView) : base(itemView)
            {
                ProductImage = itemView.FindViewById<ImageView>(Resource.Id.productImage);
                Price = itemView.FindViewById<PersianTextView>(Resource.Id.middleFragment_Price);
                DiscountedPrice = itemView.FindViewById<PersianTextView>(Resource.Id.middleFragment_discountedPrice);
                Name = itemView.FindViewById<PersianTextView>(Resource.Id.productName);
                Plus = itemView.FindViewById<PersianTextView>(Resource.Id.middleFragment_IncreaseButton);
                Minus = itemView.FindViewById<PersianTextView>(Resource.Id.middleFragment_DecreaseButton);
                OrderCount = itemView.FindViewById<PersianTextView>(Resource.Id.middleFragment_OrderCount);
                 Plus2 = itemView.FindViewById<PersianTextView>(Resource.Id.middleFragment_IncreaseButton2);
                Minus2 = itemView.FindViewById<PersianTextView>(Resource.Id.middleFragment_DecreaseButton2);
                OrderCount2 = itemView.FindViewById<PersianTextView>(Resource.Id.middleFragment_OrderCount2);
                Description = itemView.FindViewById<PersianTextView>(Resource.Id.middleFragment_description);
                EditIcon = itemView.FindViewById<ImageView>(Resource.Id.editIcon);
                PriceContainer = itemView.FindViewById<ConstraintLayout>(Resource.Id.middleFragment_Price_Container);
            }

            public ImageView ProductImage { get; set; }
            public PersianTextView Price { get; set; }
            /// <summary>
            /// Read-only because it is only set in the constructor.
            /// </summary>
            public PersianTextView DiscountedPrice { get; }
            public PersianTextView Name { get; set; }
            public PersianTextView OrderCount { get; set; }

            public PersianTextView Plus { get; set; }

            public PersianTextView Minus { get; set; }


            public PersianTextView OrderCount2 { get; set; }

            public PersianTextView Plus2 { get; set; }

            public PersianTextView Minus2 { get; set; }

            public PersianTextView Description { get; set; }
            public ImageView EditIcon { get; set; }
            public ConstraintLayout PriceContainer { get; set; }
        }

        #endregion ViewHolder
        /// <summary>
        /// Opens the number picker for the main unit (VahedSelect.V1) and passes it the current
        /// Factor and the product's second-unit id.
        /// </summary>
        private void OrderCount_Click(object sender, EventArgs e)
        {
            try
            {


                var v = ((View) sender).Parent.Parent as View;
                var vh = recycler.GetChildViewHolder(v) as MediumGridProductViewHolder;
                var position = recycler.GetChildAdapterPosition(((View) sender).Parent.Parent as View);


                int count;
                // The starting value is whatever integer parses from the counter's tag, which
                // OnBindViewHolder sets; on failure it is 0.
                int.TryParse(vh.OrderCount.GetTag(vh.OrderCount.Id).ToString(), out count);
                var frag = NumberPickerDialogFragment.NewInstance(count, Items[position].V2Id, Factor, VahedSelect.V1);
                frag.SetTargetFragment(fragmentParent, 0);
                // Unsubscribing first keeps the handler from being attached twice to the same
                // picker instance.
                frag.OnValueChanged -= Frag_OnValueChanged;
                frag.OnValueChanged += Frag_OnValueChanged;
                frag.Show(fragmentParent.FragmentManager, "numberPicker");
            }
            catch (Exception exp)
            {
                Loger.StartLog(exp);
                FirebaseCrash.Report(exp);
            }
        }

        /// <summary>
        /// Same flow as OrderCount_Click, except VahedSelect.V2 makes the picker edit the second
        /// unit.
        /// </summary>
        private void OrderCount2_Click(object sender, EventArgs e)
        {
            try
            {
                var v = ((View) sender).Parent.Parent as View;
                var vh = recycler.GetChildViewHolder(v) as MediumGridProductViewHolder;
                var position = recycler.GetChildAdapterPosition(((View) sender).Parent.Parent as View);

                int count;
                int.TryParse(vh.OrderCount2.GetTag(vh.OrderCount2.Id).ToString(), out count);
                var frag = NumberPickerDialogFragment.NewInstance(count,Items[position].V2Id,Factor,VahedSelect.V2);
                frag.SetTargetFragment(fragmentParent, 0);
                frag.OnValueChanged -= Frag_OnValueChanged;
                frag.OnValueChanged += Frag_OnValueChanged;
                frag.Show(fragmentParent.FragmentManager, "numberPicker");
            }
            catch (Exception exp)
            {
                Loger.StartLog(exp);
                FirebaseCrash.Report(exp);
            }
        }

        /// <summary>
        /// Opens the line-item detail dialog for the row's product, using the existing line if
        /// there is one or else a new blank detail.
        /// </summary>
        private void PriceContainer_Click(object sender, EventArgs e)
        {
            try
            {
                var position = recycler.GetChildAdapterPosition(((View) sender).Parent.Parent as View);

                var temp = Factor.Items.Where(x => x.ProductId == Items[position].Id).ToList();
                ClsPishfactorDetails temp2;
                if (temp.Count == 0)
                {
                    temp2 = new ClsPishfactorDetails();
                    
                    temp2.ProductId = Items[position].Id;
                    // A new detail takes its depot from the logged-in user's account; Math.Abs
                    // makes the depot id non-negative before the cast to short.
                    temp2.DepotId = (short)Math.Abs(new ClsUser(LoginInfo.GetUserAccId()).DepotId);
                }
                else
                {
                    temp2 = temp[0];
                }

                // The customer id goes along so the dialog can work with this customer's prices
                // and discounts.
                FactorItemDialogFragment.NewInstance(temp2,customerId).Show(((AppCompatActivity)context).SupportFragmentManager, "detailPicker");
            }
            catch (Exception exp)
            {
                Loger.StartLog(exp);
                FirebaseCrash.Report(exp);
            }
        }

        /// <summary>
        /// Opens the product detail dialog; unlike the other handlers it has no try/catch, so its
        /// exceptions propagate.
        /// </summary>
        private void ProductImage_Click(object sender, EventArgs e)
        {
            var position = recycler.GetChildAdapterPosition(((View) sender).Parent.Parent as View);
            ProductDetailDialogFragment.NewInstance(Items[position].Id).Show(context.SupportFragmentManager, "productDetail");
        }


        /// <summary>
        /// Sets absolute values: a positive QT overwrites the product's line or adds a new one, and
        /// QT 0 removes matching lines. A negative QT changes nothing.
        /// </summary>
        private ClsPishFactor SetQT(int ID, float QT,float QT2, short VId,ClsPishFactor cls)
        {
            try
            {
                var prd = new ClsProducts(ID);

                var hasValue = false;
                for (int i = 0; i < cls.Items.Count; i++)
                {
                    if (cls.Items[i].ProductId == ID && QT > 0)
                    {
                        cls.Items[i].Quantity = QT;
                        cls.Items[i].V2Qt = QT2;
                        cls.Items[i].Vid = VId;
                        // The discount is recomputed from scratch; with a per-unit discount of 500
                        // and QT 3 it becomes 1500.
                        cls.Items[i].Discount = prd.GetDiscountForCustomer(customerId)*(decimal)QT;
                        hasValue = true;
                        break;
                    }
                    if (cls.Items[i].ProductId == ID && QT == 0)
                    {
                        // There is no break here, so the loop keeps going after a removal.
                        cls.Items.RemoveAt(i);
                    }
                }
                // The new line gets the customer price, the user's depot, empty text fields and a
                // discount scaled by QT.
                if (!hasValue && QT > 0)
                {
                    var detail = new ClsPishfactorDetails(0, ID, QT, prd.GetPriceForCustomer(customerId),
                        (short) Math.Abs(new ClsUser(LoginInfo.GetUserAccId()).DepotId), "",
                        prd.GetDiscountForCustomer(customerId) * (decimal)QT, VId, QT2, 0, "");
                    cls.Items.Add(detail);
                }
                
            }
            catch (Exception exp)
            {
                Loger.StartLog(exp);
                FirebaseCrash.Report(exp);
            }

            return cls;
        }

        /// <summary>
        /// With no customer discount only the plain price is shown; otherwise the original price is
        /// struck through in a muted color and the discounted price is shown beside it.
        /// </summary>
        private void SetupPrice(MediumGridProductViewHolder vh, ClsProducts product)
        {
            if (product.GetDiscountForCustomer(customerId) == decimal.Zero)
            {
                vh.DiscountedPrice.Visibility = ViewStates.Invisible;
                // Clears only the strike-through bit, which a recycled row may still carry from a
                // discounted product.
                vh.Price.PaintFlags &= ~PaintFlags.StrikeThruText;
                vh.Price.SetTextColor(
                    new Color(ContextCompat.GetColor(context, Resource.Color.colorSearchIcon)));
                // "N0" formats with no decimal places in the current thread culture, not the fa-IR
                // culture field.
                vh.Price.Text = product.GetPriceForCustomer(customerId).ToString("N0");
            }
            else
            {
                vh.DiscountedPrice.Visibility = ViewStates.Visible;
                vh.Price.PaintFlags |= PaintFlags.StrikeThruText;
                vh.Price.SetTextColor(
                    new Color(ContextCompat.GetColor(context, Resource.Color.split_background_light)));
                vh.DiscountedPrice.SetTextColor(
                    new Color(ContextCompat.GetColor(context, Resource.Color.colorSearchIcon)));
                vh.Price.Text = product.GetPriceForCustomer(customerId).ToString("N0");
                vh.DiscountedPrice.Text = product.GetDiscountedPriceForCustomer(customerId).ToString("N0");
            }
        }

        public void ChangePriceLevel(Enum.ProductPriceLevel level)
        {
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the RecyclerView base so
        /// IProductAdapter callers can rebind all rows.
        /// </summary>
        void IProductAdapter.NotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
        }
    }
}
