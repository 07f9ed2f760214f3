/*
 * Binds a product list into editable RecyclerView rows. Each row shows the quantity that the
 * activity's Factor holds for that product, and lets the user change it with plus/minus buttons or
 * by typing. When a second unit is set up for the product, the row can also be edited in that
 * unit. Every edit path finds the product from a view tag or the row's adapter position, changes
 * the Factor line through AddQT (relative) or SetQT (absolute), writes the Factor back to the
 * activity and raises SumChanged. The isEditing flag keeps the code's own text updates from being
 * fed back into the TextChanged handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Opengl;
using Android.Runtime;
using Android.Support.Annotation;
using Android.Views;
using Android.Widget;
using Java.Lang.Ref;
using IXRIVAN.DAL;
using IXRIVAN.Fragments;
using Square.Picasso;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Webkit;
using IXRIVAN.Interfaces;
using IXRIVAN.Classes;
using IXRIVAN.ViewAux;
using static Android.Views.ViewGroup;
using static Android.Icu.Text.ListFormatter;
using Android.Net;
using Android.Support.V7.Widget.Helper;
using Android.Graphics;

namespace IXRIVAN
{
    /// <summary>
    /// Acts as the list adapter, as the filter source through Filter, as the source of SumChanged,
    /// and as an IProductAdapter that others can ask to refresh.
    /// </summary>
    class HorizontalFactorProductAdapter : RecyclerView.Adapter, IFilterable, ITotalSum, IProductAdapter
    {
        /// <summary>
        /// Also used as the IFactor that owns Factor, and as a support FragmentActivity when the
        /// price dialog is shown. Both are casts that throw if the activity is neither.
        /// </summary>
        Activity context;
        int _Position;
        /// <summary>
        /// Maps a tapped child view back to its view holder and adapter position in every handler.
        /// </summary>
        RecyclerView recycler;
        ProductFilter filter;
        /// <summary>
        /// The filter is built over this list, while binding always reads Items.
        /// </summary>
        List<CLSProducts> originalList;

        /// <summary>
        /// Static, so it is shared by every instance of this adapter. It is held wherever isEditing
        /// is toggled around a programmatic text change.
        /// </summary>
        static object lockk = new object();
        static object ob = new object();
        public event EventHandler SumChanged;

        public List<CLSProducts> Items { get; set; }
        /// <summary>
        /// A null recycler raises ArgumentNullException inside the try, and the catch logs it.
        /// Items and originalList are then left unassigned.
        /// </summary>
        public HorizontalFactorProductAdapter(Activity context, List<CLSProducts> items, RecyclerView recycler)
        {
            try
            {
                this.context = context;
                this.recycler = recycler ?? throw new ArgumentNullException(nameof(recycler));
                // Both fields start as the same list instance that was passed in.
                this.originalList = this.Items = items;
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
            }
        }

        /// <summary>
        /// async void: the body runs up to the image await, and the rest finishes later on the UI
        /// thread. By then the holder may already be rebound to another position.
        /// </summary>
        public async override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as ProductsFactorViewHolder;
            var item = Items[position];
            try
            {
                // vahed is null when the cache has no entry for the product. The row is then bound
                // without the second-unit controls.
                var vahed = Cache.MultiVahed.Where(x => x.PRDID == item.ID).FirstOrDefault();

                vh.Code.Text = item.ID_PRODUCTS;
                // The product ID is stored as a tag keyed by each view's own Id. The button and
                // text handlers read it back with the same key.
                vh.Decrease.SetTag(vh.Decrease.Id, item.ID.ToString());
                vh.Increase.SetTag(vh.Increase.Id, item.ID.ToString());
                vh.Value.SetTag(vh.Value.Id, item.ID.ToString());

                vh.Decrease2.SetTag(vh.Decrease2.Id, item.ID.ToString());
                vh.Increase2.SetTag(vh.Increase2.Id, item.ID.ToString());
                vh.Value2.SetTag(vh.Value2.Id, item.ID.ToString());

                // Removing and then adding each handler leaves exactly one subscription per
                // control. Without the removal, a recycled holder bound many times would fire the
                // same handler repeatedly.
                lock (lockk)
                {
                    vh.Increase.Click -= btn_qt_click;
                    vh.Increase.Click += btn_qt_click;

                    vh.Decrease.Click -= btn_qt_click;
                    vh.Decrease.Click += btn_qt_click;

                    vh.Increase2.Click -= DecInc2_Click;
                    vh.Increase2.Click += DecInc2_Click;

                    vh.Decrease2.Click -= DecInc2_Click;
                    vh.Decrease2.Click += DecInc2_Click;

                    vh.Value.TextChanged -= QtChanged;
                    vh.Value.TextChanged += QtChanged;

                    vh.Value2.TextChanged -= Value2_TextChanged;
                    vh.Value2.TextChanged += Value2_TextChanged;
                }

                vh.PriceContainer.Click -= PriceContainer_Click;
                vh.PriceContainer.Click += PriceContainer_Click;

                vh.EditIcon.SetColorFilter(Color.DarkOrange);

                vh.Name.Text = item.name;
                // Quantities and amounts are shown with the fa-IR culture, and the text handlers
                // parse typed values back with the same culture.
                vh.Inventory.Text = item.Amount.ToString(CultureInfo.CreateSpecificCulture("fa-IR"));
                // Narrow screens keep the same price text and only shrink the price and quantity
                // controls to 12 dip.
                if (Info.Screen.Width < 700)
                {
                    vh.Price.Text = item.PriceInList;
                    vh.Price.SetTextSize(Android.Util.ComplexUnitType.Dip, 12);
                    vh.Increase.SetTextSize(Android.Util.ComplexUnitType.Dip, 12);
                    vh.Decrease.SetTextSize(Android.Util.ComplexUnitType.Dip, 12);
                    vh.Value.SetTextSize(Android.Util.ComplexUnitType.Dip, 12);
                }
                else
                {
                    vh.Price.Text = item.PriceInList;
                }


                // The second-unit controls are shown only when the cache holds an entry whose V2ID
                // and V2QT are both positive. Otherwise the label also carries the inventory
                // amount.
                if (vahed != null && vahed.V2ID > 0 && vahed.V2QT > 0)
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
                    vh.InventoryLabel.Text = "موجودی: " + item.Amount.ToString(CultureInfo.CreateSpecificCulture("fa-IR"));
                }
                lock (lockk)
                {
                    // While isEditing is true, QtChanged and Value2_TextChanged return at once.
                    // Setting Text here therefore does not write the shown numbers back into
                    // Factor.
                    isEditing = true;
                    // FirstOrDefault yields 0 when the Factor has no line for this product, so the
                    // box shows zero.
                    vh.Value.Text = Factor.Items.Where(e => e.ProductID == item.ID).Select(e => e.Quantity).FirstOrDefault().ToString("N", CultureInfo.CreateSpecificCulture("fa-IR"));
                    // The second-unit box shows the line quantity divided by V2QT. For example,
                    // quantity 24 with V2QT 12 shows 2.00.
                    vh.Value2.Text = Factor.Items.Where(e => e.ProductID == item.ID).Select(e => vahed == null ? 0 : e.Quantity / vahed.V2QT).FirstOrDefault().ToString("N2", CultureInfo.CreateSpecificCulture("fa-IR"));
                    isEditing = false;
                }
                vh.Image.SetTag(vh.Image.Id, item.ID.ToString());
                if (!string.IsNullOrEmpty(item.pic))
                {

                    using Bitmap bitmap = await Images.GetImage(item.pic, vh.Image.Width, vh.Image.Height, context, PicType.products);
                    // The tag is compared again after the await. If the holder was rebound to
                    // another product while the image loaded, the bitmap is not shown in it.
                    if (vh.Image.GetTag(vh.Image.Id)?.ToString() == item.ID.ToString())
                        vh.Image.SetImageBitmap(bitmap);
                }
                else
                    vh.Image.SetImageResource(Resource.Drawable.bg_packman);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        private void PriceContainer_Click(object sender, EventArgs e)
        {
            // Assumes the tapped view's grandparent is the row's root item view. The same
            // assumption is used by every handler below.
            View viewContainer =
                (View)((View)sender).Parent.Parent;

            // This returns NO_POSITION (-1) when the row is no longer attached, and the tap is
            // then ignored.
            int position = recycler.GetChildAdapterPosition(viewContainer);
            if (position == RecyclerView.NoPosition)
                return;

            // When the Factor has no line for this product, the dialog gets a new detail that
            // carries only the ProductID. That detail is not added to the Factor here.
            var cls = Factor.Items.Where(x => x.ProductID == Items[position].ID);
            CLSPishfactorDetails pd;
            if (cls.Count() == 0)
            {
                pd = new CLSPishfactorDetails();
                pd.ProductID = Items[position].ID;
            }
            else
                pd = cls.First();
            FactorItemDialogFragment fragment = FactorItemDialogFragment.NewInstance(pd);
            fragment.Show(((Android.Support.V4.App.FragmentActivity)context).SupportFragmentManager, "detailPicker");
        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // attachToRoot is false because the RecyclerView attaches the row itself.
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.card_factor_editable, parent, false);
            ProductsFactorViewHolder vh = new ProductsFactorViewHolder(itemView);
            return vh;
        }

        /// <summary>
        /// Runs when the user types in the second-unit box. The typed count is turned into main
        /// units and written as absolute values.
        /// </summary>
        private void Value2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isEditing)
                return;
            View viewContainer =
                (View)((View)sender).Parent.Parent;

            ProductsFactorViewHolder vh =
                recycler.GetChildViewHolder(viewContainer) as ProductsFactorViewHolder;

            int position = recycler.GetChildAdapterPosition(viewContainer);
            // The unit data is built from the product at the row's position, not read from the
            // cache that binding uses.
            var vahed = new CLSPRDVahedMulti(Items[position].ID);

            // A cleared box is being retyped: the line keeps its price and discount until a
            // number comes. Other unparseable text gives 0, and the line is dropped through SetQT.
            if (vh.Value2.Text == "")
                return;
            double.TryParse(vh.Value2.Text, System.Globalization.NumberStyles.Number, CultureInfo.CreateSpecificCulture("fa-IR"), out var c);
            lock (lockk)
            {
                isEditing = true;
                // Example: typing 2 with V2QT 12 shows 24 in the main box, and SetQT then sets the
                // line to quantity 24 and second-unit count 2.
                vh.Value.Text = (c * vahed.V2QT).ToString();
                isEditing = false;
            }
            Factor = SetQT(Items[position].ID, (float)(c * vahed.V2QT), (float)c, vahed.V2ID, Factor);
            OnInventoryChanged(new EventArgs());
        }
        /// <summary>
        /// A second-unit plus or minus step. It changes the main quantity by one whole V2QT and the
        /// line's second-unit count by one.
        /// </summary>
        private void DecInc2_Click(object sender, EventArgs e)
        {
            if (isEditing)
                return;

            try
            {
                View viewContainer =
                (View)((View)sender).Parent.Parent;

                ProductsFactorViewHolder vh =
                    recycler.GetChildViewHolder(viewContainer) as ProductsFactorViewHolder;

                int position = recycler.GetChildAdapterPosition(viewContainer);

                var cls = this.Factor;

                PersianTextView senderButton = (PersianTextView)sender;
                int ID = 0;
                // The product ID comes from the tag that OnBindViewHolder set on this button.
                int.TryParse(senderButton.GetTag(senderButton.Id).ToString(), out ID);
                var vahed = new CLSPRDVahedMulti(ID);

                // The direction is chosen by whether the button's text contains "+". Example: a
                // line at 5 with V2QT 12 becomes 17 after "+".
                if (senderButton.Text.Contains("+"))
                    cls = AddQT(ID, (float)vahed.V2QT, 1, vahed.V2ID, cls, false, position);
                else
                    cls = AddQT(ID, (float)-vahed.V2QT, -1, vahed.V2ID, cls, false, position);
                // A deferred query over the list that AddQT returned. It is enumerated again
                // inside the posted callback.
                var temp = cls.Items.Where(x => x.ProductID == ID);
                if (temp.Count() > 0)
                {
                    if (vahed.V2QT != 0)
                        vh.Value.Post(() =>
                        {
                            lock (lockk)
                            {
                                isEditing = true;
                                vh.Value.Text = temp.ToList()[0].Quantity.ToString("N", CultureInfo.CreateSpecificCulture("fa-IR"));
                                isEditing = false;
                            }
                        });
                }
                else if (vahed.V2QT != 0)
                    vh.Value.Post(() =>
                    {
                        lock (lockk)
                        {
                            isEditing = true;
                            vh.Value.Text = 0.ToString();
                            isEditing = false;
                        }
                    });

                // The change is assigned back through the Factor property, which stores it on the
                // activity, before listeners are told to recompute.
                Factor = cls;
                OnInventoryChanged(new EventArgs());
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }
        /// <summary>
        /// A main-unit plus or minus step of one. It shifts the second-unit count by the matching
        /// fraction 1 / V2QT when a second unit is set up.
        /// </summary>
        private void btn_qt_click(object sender, EventArgs ea)
        {
            if (isEditing)
                return;
            try
            {
                View viewContainer =
              (View)((View)sender).Parent.Parent;

                ProductsFactorViewHolder vh =
                    recycler.GetChildViewHolder(viewContainer) as ProductsFactorViewHolder;

                int position = recycler.GetChildAdapterPosition(viewContainer);

                var cls = this.Factor;

                PersianTextView senderButton = (PersianTextView)sender;
                int ID = 0;
                int.TryParse(senderButton.GetTag(senderButton.Id).ToString(), out ID);
                var vahed = new CLSPRDVahedMulti(ID);

                if (senderButton.Text.Contains("+"))
                    if (vahed.V2ID > 0 && vahed.V2QT > 0)
                        cls = AddQT(ID, 1, (float)(1 / vahed.V2QT), vahed.V2ID, cls, false, position);
                    else
                        cls = AddQT(ID, 1, 0, 0, cls, false, position);
                else if (vahed.V2ID > 0 && vahed.V2QT > 0)
                    cls = AddQT(ID, -1, (float)(-1 / vahed.V2QT), vahed.V2ID, cls, false, position);
                else
                    cls = AddQT(ID, -1, 0, 0, cls, false, position);
                // Empty when the step removed the line. The posted updates below then show zero.
                var temp = cls.Items.Where(x => x.ProductID == ID);
                if (temp.Count() > 0)
                {
                    if (vahed.V2ID > 0 && vahed.V2QT > 0)
                        vh.Value2.Post(() =>
                        {
                            lock (lockk)
                            {
                                isEditing = true;
                                vh.Value2.Text = (temp.ToList()[0].Quantity / vahed.V2QT).ToString("N2", CultureInfo.CreateSpecificCulture("fa-IR"));
                                isEditing = false;
                            }
                        });
                }
                else if (vahed.V2ID > 0 && vahed.V2QT > 0)
                    vh.Value2.Post(() =>
                    {
                        lock (lockk)
                        {
                            isEditing = true;
                            vh.Value2.Text = 0.ToString("N2");
                            isEditing = false;
                        }
                    });

                // The main box is refreshed in every case. FirstOrDefault gives 0 when the line no
                // longer exists.
                vh.Value.Post(() =>
                {
                    lock (lockk)
                    {
                        isEditing = true;
                        vh.Value.Text = temp.Select(x => x.Quantity).FirstOrDefault().ToString("N", CultureInfo.CreateSpecificCulture("fa-IR"));
                        isEditing = false;
                    }
                });

                Factor = cls;
                OnInventoryChanged(new EventArgs());
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }



        /// <summary>
        /// Adds Count and Count2 to an existing line for ID and overwrites its VID. If there is no
        /// line, SetQT creates one, but only when Count is positive. The cls instance is changed in
        /// place and also returned. After an exception it is returned as far as it got.
        /// </summary>
        CLSPishFactor AddQT(int ID, float Count, float Count2, short VId, CLSPishFactor cls, bool fromEditText, int position)
        {
            try
            {
                var QT = Count;
                bool found = false;
                for (int i = 0; i < cls.Items.Count; i++)
                {
                    if (cls.Items[i].ProductID == ID)
                    {
                        found = true;
                        cls.Items[i].Quantity += Count;
                        cls.Items[i].VID = VId;
                        cls.Items[i].V2QT += Count2;
                        QT = (float)cls.Items[i].Quantity;
                        break;
                    }

                }
                if (!found)
                {
                    cls = SetQT(ID, Count, Count2, VId, cls);

                }
                // Replaces Items with a new list that keeps only lines with a positive quantity.
                // Example: a line at 1 stepped by -1 reaches 0 and is dropped.
                cls.Items = cls.Items.Where(e => e.Quantity > 0).ToList();
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
            }
            return cls;
        }

        /// <summary>
        /// Writes absolute values. A positive QT overwrites the first matching line. A QT of 0
        /// removes matching lines. A negative QT changes nothing and adds nothing.
        /// </summary>
        CLSPishFactor SetQT(int ID, float QT, float QT2, short VId, CLSPishFactor cls)
        {
            try
            {
                bool found = false;
                for (int i = 0; i < cls.Items.Count; i++)
                {
                    if (cls.Items[i].ProductID == ID && QT > 0)
                    {
                        cls.Items[i].Quantity = QT;
                        cls.Items[i].VID = VId;
                        cls.Items[i].V2QT = QT2;
                        found = true;
                        break;
                    }
                    else if (cls.Items[i].ProductID == ID && QT == 0)
                        cls.Items.RemoveAt(i);
                }
                // A new line takes its price from the product's sell1, its depot from the
                // logged-in user's DepotID made non-negative, and its discount from the Factor.
                if (!found && QT > 0)
                {
                    var product = new CLSProducts(ID);
                    var pd = new CLSPishfactorDetails(
                            0,
                            ID,
                            QT,
                            product.sell1,
                            (short)Math.Abs(new CLSUser(LoginInfo.GetUserAccId()).DepotID),
                            "",
                            cls.Discount,
                            VId,
                            QT2, 0, ""
                            );
                    cls.Items.Add(pd);
                }
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
            }
            return cls;
        }


        /// <summary>
        /// Returns the product ID as the item id. Any exception, such as a position outside Items,
        /// is logged and gives 0.
        /// </summary>
        public override long GetItemId(int position)
        {
            try
            {
                return Items[position].ID;

            }
            catch (Exception e)
            {
                Loger.StartLog(e);
                return 0;
            }
        }
        /// <summary>
        /// Explicit interface member, so code holding only an IProductAdapter can make the list
        /// rebind every row.
        /// </summary>
        void IProductAdapter.NotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
        }


        /// <summary>
        /// Instance flag shared by all rows of this adapter. The click handlers also return early
        /// while it is set.
        /// </summary>
        private bool isEditing = false;


        /// <summary>
        /// Runs when the user types in the main-unit box. The parsed value becomes the line's
        /// absolute quantity.
        /// </summary>
        private void QtChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (isEditing)
                return;
            View viewContainer =
                (View)((View)sender).Parent.Parent;

            ProductsFactorViewHolder vh =
                recycler.GetChildViewHolder(viewContainer) as ProductsFactorViewHolder;

            int position = recycler.GetChildAdapterPosition(viewContainer);

            var vahed = new CLSPRDVahedMulti(Items[position].ID);

            EditText senderEditText = (EditText)sender;
            // A cleared box is being retyped: the line keeps its price and discount.
            if (senderEditText.Text == "")
                return;
            int ID = 0;
            // The ID comes from the tag on the box. The unit data above comes from the row's
            // position.
            int.TryParse(senderEditText.GetTag(senderEditText.Id).ToString(), out ID);

            // Text that fails to parse gives 0. That removes an existing line, or adds none.
            float.TryParse(senderEditText.Text, System.Globalization.NumberStyles.Number, CultureInfo.CreateSpecificCulture("fa-IR"), out var c);
            // Example: typing 30 with V2QT 12 shows 2.50 in the second-unit box. The line is
            // stored with quantity 30 and second-unit count 2.5.
            if (vahed.V2ID > 0 && vahed.V2QT > 0)
            {
                lock (lockk)
                {
                    isEditing = true;
                    vh.Value2.Text = (c / vahed.V2QT).ToString("N2");
                    isEditing = false;
                }
            }
            var cls = Factor;
            // With no line yet, AddQT falls through to SetQT and creates one. An existing line is
            // overwritten directly by SetQT.
            if (cls.Items.Where(x => x.ProductID == ID).Count() == 0)
                if (vahed.V2ID > 0 && vahed.V2QT > 0)
                    cls = AddQT(ID, c, (float)(c / vahed.V2QT), vahed.V2ID, cls, true, position);
                else
                    cls = AddQT(ID, c, 0, 0, cls, true, position);

            else if (vahed.V2ID > 0 && vahed.V2QT > 0)
                cls = SetQT(ID, c, (float)(c / vahed.V2QT), vahed.V2ID, cls);
            else
                cls = SetQT(ID, c, 0, 0, cls);
            Factor = cls;
            OnInventoryChanged(new EventArgs());
        }


        /// <summary>
        /// ActiveNetworkInfo is null when there is no active network, which counts as offline.
        /// </summary>
        private bool IsOnline()
        {
            var cm = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
            NetworkInfo activeNetwork = cm.ActiveNetworkInfo;
            return activeNetwork != null && activeNetwork.IsConnected;
        }

        /// <summary>
        /// Looks up every control of a row once, when the row is inflated. Binding and the handlers
        /// then read the controls from these properties.
        /// </summary>
        private class ProductsFactorViewHolder : RecyclerView.ViewHolder
        {
            public PersianTextView Decrease { get; set; }
            public PersianTextView Increase { get; set; }
            public EditText Value { get; set; }

            public PersianTextView Decrease2 { get; set; }
            public PersianTextView Increase2 { get; set; }
            public EditText Value2 { get; set; }
            public PersianTextView Name { get; set; }
            public ImageView Image { get; set; }
            public PersianTextView Price { get; set; }
            public PersianTextView Inventory { get; set; }
            public PersianTextView InventoryLabel { get; set; }
            public ImageView EditIcon { get; set; }
            public LinearLayout PriceContainer { get; set; }
            public PersianTextView Code { get; set; }

            public ProductsFactorViewHolder(View view) : base(view)
            {
                Decrease = view.FindViewById<PersianTextView>(Resource.Id.v_btnDec);
                Increase = view.FindViewById<PersianTextView>(Resource.Id.v_btnInc);
                Value = view.FindViewById<EditText>(Resource.Id.v_value);

                Decrease2 = view.FindViewById<PersianTextView>(Resource.Id.v_btnDec2);
                Increase2 = view.FindViewById<PersianTextView>(Resource.Id.v_btnInc2);
                Value2 = view.FindViewById<EditText>(Resource.Id.v_value2);

                Name = view.FindViewById<PersianTextView>(Resource.Id.v_prod_desc);
                Code = view.FindViewById<PersianTextView>(Resource.Id.v_prod_code);
                Image = view.FindViewById<ImageView>(Resource.Id.v_prodimage);
                Price = view.FindViewById<PersianTextView>(Resource.Id.v_product_count);
                Inventory = view.FindViewById<PersianTextView>(Resource.Id.v_product_inventory);
                InventoryLabel = view.FindViewById<PersianTextView>(Resource.Id.v_inventory_lbl);
                EditIcon = view.FindViewById<ImageView>(Resource.Id.v_EditPriceIcon);
                PriceContainer = view.FindViewById<LinearLayout>(Resource.Id.v_editPriceContainer);
            }
        }
        public override int ItemCount
        {
            get
            {
                // Reads Items directly, so the count follows whatever list Items holds at the
                // time.
                return Items.Count;
            }
        }
        public Filter Filter
        {
            get
            {
                // Created on first access and reused afterwards. It is built over originalList and
                // this adapter.
                if (filter == null)
                {
                    filter = new ProductFilter(this, originalList, context);
                }

                return filter;
            }
        }

        /// <summary>
        /// The Factor is not stored here. Every read and write goes to the activity through
        /// IFactor, so changes made by the handlers become visible to the activity.
        /// </summary>
        public CLSPishFactor Factor { get => ((IFactor)context).Factor; set => ((IFactor)context).Factor = value; }

        protected void OnInventoryChanged(EventArgs e)
        {
            // Nothing happens when SumChanged has no subscribers.
            SumChanged?.Invoke(this, e);
        }

        protected override void Dispose(bool disposing)
        {
            // Drops the event subscribers and the list references before the base adapter disposes
            // itself.
            SumChanged = null;
            originalList = null;
            Items = null;
            base.Dispose(disposing);
        }
    }
}
