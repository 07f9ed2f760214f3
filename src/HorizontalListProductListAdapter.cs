/*
 * Shows a scrolling list of products and lets the user set how much of each goes into a
 * pre-invoice (ClsPishFactor) that the hosting activity holds through IFactor. Each row has two
 * linked quantity editors: the primary quantity and a second value equal to the primary divided by
 * the product's V2Qt from ClsprdVahedMulti. The +/- buttons and typed edits find their row through
 * the view's grandparent, change the factor with AddQT or SetQT, and copy the new value into the
 * other editor. They then await AutoSaveOnThread, write the factor back to the activity and raise
 * SumChanged. While code writes into an editor it sets isEditing under lockk, so the handlers
 * return early and do not react to their own updates.
 */
using Android.App;
using Android.Content;
using Android.Support.V7.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using IXRIVAN.DAL;
using Android.Runtime;
using IXRIVAN.Classes;
using IXRIVAN.ViewAux;
using IXRIVAN.Fragments;
using IXRIVAN.Interfaces;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Text;
using Android.Util;
using Square.Picasso;
using Android.Views.InputMethods;

namespace IXRIVAN
{
    /// <summary>
    /// Filtering is handled by a ProductFilter built over the list given at construction, and the
    /// ITotalSum side is served by the SumChanged event.
    /// </summary>
    class HorizontalListProductListAdapter : RecyclerView.Adapter, IFilterable, ITotalSum, IProductAdapter
    {
        /// <summary>
        /// Must be an activity that implements IFactor, because Factor casts it. It must also be an
        /// AppCompatActivity, because PriceContainer_Click uses its SupportFragmentManager.
        /// </summary>
        private Activity context;
        public List<ClsProducts> Items { get; set; }
        /// <summary>
        /// Set by AddQT to the index in Items of the product whose quantity it last changed.
        /// </summary>
        int _Position = 0;
        static bool _Modified = false;
        static object ob = new object();
        public event EventHandler SumChanged;
        private RecyclerView recycler;
        ProductFilter filter;
        /// <summary>
        /// Refers to the same list object as Items after construction, so it changes only if Items
        /// is reassigned. It is the source that the filter works from.
        /// </summary>
        IEnumerable<ClsProducts> originalList;
        
        /// <summary>
        /// True only while code is writing into Value or Value2. QtChanged, Value2_TextChanged and
        /// both click handlers check it first and return, so those writes start no second round of
        /// updates.
        /// </summary>
        private bool isEditing;
        object lockk = new object();
        public delegate void ClickEventHandler(int PRDID, ImageView IMG);
        public event ClickEventHandler click;
        /// <summary>
        /// A null recycler raises ArgumentNullException inside the try. It is therefore logged by
        /// Loger.StartLog and not thrown to the caller, and Items and originalList are left unset.
        /// </summary>
        public HorizontalListProductListAdapter(Activity context,
         List<ClsProducts> items, Android.Support.V7.Widget.RecyclerView recycler)
        {
            try
            {
                this.context = context;
                this.recycler = recycler ?? throw new ArgumentNullException("recycler");
                this.originalList = Items = items;
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
            }
        }
        /// <summary>
        /// Runs for every row that scrolls into view, including recycled holders, so each control's
        /// tag, handler and text is reset here for the current product.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {

            var vh = holder as ProductsFactorViewHolder;
            var item = Items[position];
            var vahed = new ClsprdVahedMulti(item.Id);
            // Each control stores the product Id as a string, keyed by that control's own view Id.
            // The click and text handlers read it back with GetTag and int.TryParse, and a tag
            // that does not parse gives Id 0.
            vh.Decrease.SetTag(vh.Decrease.Id, item.Id.ToString());
            vh.Increase.SetTag(vh.Increase.Id, item.Id.ToString());
            vh.Value.SetTag(vh.Value.Id, item.Id.ToString());
            vh.Decrease2.SetTag(vh.Decrease2.Id, item.Id.ToString());
            vh.Increase2.SetTag(vh.Increase2.Id, item.Id.ToString());
            vh.Value2.SetTag(vh.Value2.Id, item.Id.ToString());
            lock (lockk)
            {
                // Removing each handler before adding it keeps exactly one subscription per
                // recycled holder. Without the removal, every rebind would add another copy, and
                // one tap would change the quantity several times.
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
            vh.EditIcon.SetColorFilter(Android.Graphics.Color.DarkOrange);
            vh.Name.Text = item.Name;
            // The decimal point is shown as a slash, for example an amount of 2.5 appears as
            // "2/5".
            vh.Inventory.Text = item.Amount.ToString().Replace(".", "/");
            // Below a width of 700 the price and the primary editor's controls are shrunk to 12
            // dip. The price text itself is the same in both branches.
            if (Info.Screen.Width < 700)
            {
                vh.Price.Text = item.PriceInList;
                vh.Price.SetTextSize(ComplexUnitType.Dip, 12);
                vh.Increase.SetTextSize(ComplexUnitType.Dip, 12);
                vh.Decrease.SetTextSize(ComplexUnitType.Dip, 12);
                vh.Value.SetTextSize(ComplexUnitType.Dip, 12);
            }
            else
            {

                vh.Price.Text = item.PriceInList;
            }
            // A product with no multi-unit row gets an empty one (V2Id 0). A V2ID above zero means the
            // product has a secondary unit, so its controls are shown and the inventory label
            // drops the number it would otherwise repeat.
            if (vahed.V2Id > 0)
            {
                vh.Increase2.Visibility = ViewStates.Visible;
                vh.Decrease2.Visibility = ViewStates.Visible;
                vh.Value2.Visibility = ViewStates.Visible;
                vh.InventoryLable.Text = "موجودی";
            }
            else
            {
                vh.Increase2.Visibility = ViewStates.Gone;
                vh.Decrease2.Visibility = ViewStates.Gone;
                vh.Value2.Visibility = ViewStates.Gone;
                vh.InventoryLable.Text = "موجودی: " + item.Amount.ToString().Replace(".", "/");
            }
            // isEditing is raised around both assignments so that the TextChanged handlers just
            // attached ignore these programmatic fills.
            lock (lockk)
            {
                isEditing = true;
                // Takes the first factor line for this product. When there is none, FirstOrDefault
                // gives 0, so the editor shows "0".
                vh.Value.Text = Factor.Items.Where(e => e.ProductId == item.Id).Select(e => e.Quantity).FirstOrDefault().ToString().Replace(Text.DecimalPoint, "/");
                // Example: with a quantity of 12 and a V2Qt of 6, this shows 2 formatted with two
                // decimals, and the decimal point becomes "/".
                vh.Value2.Text = Factor.Items.Where(e => e.ProductId == item.Id).Select(e => e.Quantity / vahed.V2Qt).FirstOrDefault().ToString("N2").Replace(Text.DecimalPoint, "/");
                isEditing = false;
            }
            vh.Image.SetTag(vh.Image.Id, item.Id.ToString());
            // An empty or null WebImage makes Picasso show the NoPic drawable, so a recycled row
            // never keeps the previous product's image.
            if (!string.IsNullOrEmpty(item.WebImage))
                Picasso.With(context).Load(item.WebImage).Into(vh.Image);
            else
                Picasso.With(context).Load(Resource.Drawable.NoPic).Into(vh.Image);
        }

        /// <summary>
        /// Opens a detail dialog for this product's line in the factor. When the factor has no line
        /// yet, the dialog gets a new ClsPishfactorDetails carrying only the ProductId, and this
        /// method does not add it to Factor.Items.
        /// </summary>
        private void PriceContainer_Click(object sender, EventArgs e)
        {
            // The layout nesting is control, then container, then row root. The row root is what
            // RecyclerView can map to an adapter position; the same lookup is used by every
            // handler below.
            View v = (View)((View)sender).Parent.Parent;
            int position = recycler.GetChildAdapterPosition(v);
            var existingLines = Factor.Items.Where(x => x.ProductId == Items[position].Id);
            ClsPishfactorDetails i;
            if(existingLines.Count() == 0)
            {
                 i = new ClsPishfactorDetails()
                {
                    ProductId = Items[position].Id
                };
            }
            else
            {
                i = existingLines.First();
            }
            var dialog = IXRIVAN.Fragments.Factor.FactorItemDialogFragment.NewInstance(i, Factor.HId);
            
            dialog.Show(((AppCompatActivity)context).SupportFragmentManager, "detailPicker");
            
        }

        /// <summary>
        /// Passing false for attachToRoot leaves attaching the row to RecyclerView.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).
                        Inflate(Resource.Layout.RCV_ProdInventory, parent, false);
            return new ProductsFactorViewHolder(itemView);
        }
        /// <summary>
        /// Converts the secondary value into a primary quantity. For example, typing "1/5" with a
        /// V2Qt of 12 parses as 1.5 and sets the quantity to 18. Text that does not parse gives 0,
        /// which SetQT treats as removing the product's line.
        /// </summary>
        async void Value2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isEditing)
                return;
            View v = (View)((View)sender).Parent.Parent;
            var vh = recycler.GetChildViewHolder(v) as ProductsFactorViewHolder;
            int pos = recycler.GetChildAdapterPosition(v);
            var vahed = new ClsprdVahedMulti(Items[pos].Id);
            double.TryParse(vh.Value2.Text.Replace("/", Text.DecimalPoint), out var t2);
            lock (lockk)
            {
                isEditing = true;
                // Written under isEditing so QtChanged does not run again for this change.
                vh.Value.Text = (t2 * vahed.V2Qt).ToString();
                isEditing = false;
            }
            var cls = Factor;
            cls = SetQT(Items[pos].Id, (float)(t2 * vahed.V2Qt), cls);
            // The factor is written back to the activity only after the save is awaited, and
            // SumChanged is raised after that, so listeners see the saved factor.
            await cls.AutoSaveOnThread();
            Factor = cls;
            OnInventoryChanged(new EventArgs());
        }
        /// <summary>
        /// Raises the click event with the product Id and its image view; nothing happens when
        /// there are no subscribers.
        /// </summary>
        protected virtual void OnClick(int PRDID, ImageView IMG)
        {
            if (click != null)
                click(PRDID, IMG);
        }
        /// <summary>
        /// Reads the product Id from the image's tag. If the tag does not parse, the event still
        /// fires, with Id 0.
        /// </summary>
        void img_click(object sender, EventArgs ea)
        {
            try
            {
                ImageView v = (ImageView)sender;
                int ID = 0;
                int.TryParse(v.GetTag(v.Id).ToString(), out ID);
                OnClick(ID, v);
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
            }
        }
        /// <summary>
        /// Steps the quantity by one secondary unit: V2Qt is added when the button text contains
        /// "+" and subtracted otherwise. The primary editor is then refreshed to match.
        /// </summary>
        async void DecInc2_Click(object sender, EventArgs e)
        {
            if (isEditing)
                return;
            try
            {
                View v = (View)((View)sender).Parent.Parent;
                var vh = recycler.GetChildViewHolder(v) as ProductsFactorViewHolder;
                int pos = recycler.GetChildAdapterPosition(v);
                var cls = Factor;
                PersianTextView vp = (PersianTextView)sender;
                int ID = 0;
                int.TryParse(vp.GetTag(vp.Id).ToString(), out ID);

                var vahed = new ClsprdVahedMulti(ID);
                // The direction is taken from the button's visible text, so the layout's increase
                // button must contain "+".
                if (vp.Text.Contains("+"))
                {
                    cls = AddQT(ID, (float)vahed.V2Qt, cls, false, pos);
                }
                else
                {
                    cls = AddQT(ID, (float)(-vahed.V2Qt), cls, false, pos);
                }
                // temp is a deferred query, so the posted lambdas below enumerate cls.Items again
                // at the moment they run on the UI thread.
                var temp = cls.Items.Where(x => x.ProductId == ID);
                if (temp.Count() > 0)
                {
                    // A V2Qt of 0 leaves the editor untouched. When the line was removed because
                    // its quantity fell to 0 or below, the editor is set to "0".
                    if (vahed.V2Qt != 0)
                        vh.Value.Post(() =>
                        {
                            lock (lockk)
                            {
                                isEditing = true;
                                vh.Value.Text = temp.ToList()[0].Quantity.ToString().Replace(Text.DecimalPoint, "/");
                                isEditing = false;
                            }
                        });
                }
                else
                {
                    if (vahed.V2Qt != 0)
                        vh.Value.Post(() =>
                        {
                            lock (lockk)
                            {
                                isEditing = true;
                                vh.Value.Text = 0.ToString();
                                isEditing = false;
                            }
                        });
                }
                await cls.AutoSaveOnThread();
                Factor = cls;
                // AddQT has already called NotifyDataSetChanged because fromEditText is false;
                // this then also rebinds the row after the save.
                NotifyItemChanged(pos);
                OnInventoryChanged(new EventArgs());
            }
            catch (Exception exc)
            {
                Loger.StartLog(exc);
            }
        }
        /// <summary>
        /// Steps the primary quantity by 1 in the direction shown on the button, then refreshes the
        /// secondary editor from the resulting quantity.
        /// </summary>
        async void btn_qt_click(object sender, EventArgs ea)
        {
            if (isEditing)
                return;
            try
            {
                View v = (View)((View)sender).Parent.Parent;
                var vh = recycler.GetChildViewHolder(v) as ProductsFactorViewHolder;
                int pos = recycler.GetChildAdapterPosition(v);
                var cls = Factor;
                PersianTextView vp = (PersianTextView)sender;
                int ID = 0;
                int.TryParse(vp.GetTag(vp.Id).ToString(), out ID);

                var vahed = new ClsprdVahedMulti(ID);
                if (vp.Text.Contains("+"))
                {
                    cls = AddQT(ID, 1, cls, false, pos);
                }
                else
                {
                    cls = AddQT(ID, -1, cls, false, pos);
                }
                var temp = cls.Items.Where(x => x.ProductId == ID);
                if (temp.Count() > 0)
                {
                    // The check on V2Qt keeps the division below from using a zero divisor.
                    // Example: a quantity of 7 with a V2Qt of 2 shows "3/50".
                    if (vahed.V2Qt != 0)
                        vh.Value2.Post(() =>
                        {
                            lock (lockk)
                            {
                                isEditing = true;
                                vh.Value2.Text = (temp.ToList()[0].Quantity / vahed.V2Qt).ToString("N2").Replace(Text.DecimalPoint, "/");
                                isEditing = false;
                            }
                        });
                }
                else
                {
                    if (vahed.V2Qt != 0)
                        vh.Value2.Post(() =>
                        {
                            lock (lockk)
                            {
                                isEditing = true;
                                vh.Value2.Text = 0.ToString("N2");
                                isEditing = false;
                            }
                        });
                }
                await cls.AutoSaveOnThread();
                Factor = cls;
                OnInventoryChanged(new EventArgs());
            }
            catch (Exception exc)
            {
                Loger.StartLog(exc);
            }
        }

        /// <summary>
        /// Adds Count to the first line with this ProductId; when no line matches, it falls back to
        /// SetQT. Returns cls, which holds any change made before an exception, since exceptions
        /// are only logged.
        /// </summary>
        private ClsPishFactor AddQT(int ID, float Count, ClsPishFactor cls, bool fromEditText, int position)
        {
            try
            {
                var c = Count;
                bool find = false;
                for (int i = 0; i < cls.Items.Count; i++)
                {
                    if (cls.Items[i].ProductId == ID)
                    {
                        find = true;
                        cls.Items[i].Quantity += Count;
                        c = (float)cls.Items[i].Quantity;
                        break;
                    }
                }
                if (!find)
                {
                    // SetQT creates a line only for a positive amount, so a decrement on a product
                    // with no line leaves the factor unchanged.
                    cls = SetQT(ID, Count, cls);
                }
                // Replaces Items with a new list that keeps only positive quantities. A decrement
                // from 1 to 0 or below therefore removes the line, and the old list object no
                // longer belongs to cls.
                cls.Items = cls.Items.Where(e => e.Quantity > 0).ToList();
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].Id == ID)
                    {
                        _Position = i;
                        break;
                    }
                }
                // A rebind is skipped for typed edits, because OnBindViewHolder would rewrite both
                // editors' text while the user is typing.
                if (!fromEditText)
                    NotifyDataSetChanged();
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
            }
            return cls;
        }
        /// <summary>
        /// Sets an absolute quantity. A positive QT overwrites the first matching line or appends a
        /// new one. A QT of 0 removes matching lines, and a negative QT changes nothing.
        /// </summary>
        private ClsPishFactor SetQT(int ID, float QT, ClsPishFactor cls)
        {
            try
            {
                bool find = false;
                for (int i = 0; i < cls.Items.Count; i++)
                {
                    if (cls.Items[i].ProductId == ID && QT > 0)
                    {
                        cls.Items[i].Quantity = QT;
                        find = true;
                        break;
                    }
                    else if (cls.Items[i].ProductId == ID && QT == 0)
                    {
                        cls.Items.RemoveAt(i);
                    }
                }
                if (!find && QT > 0)
                {
                    var p = new ClsProducts(ID);
                    // A new line takes the product's Sell1 price and the factor's Discount. The
                    // depot is the absolute value of the logged-in user's DepotId, narrowed to
                    // short.
                    var q = new ClsPishfactorDetails(0, ID, QT, p.Sell1, (short)Math.Abs(new ClsUser(LoginInfo.GetUserAccId()).DepotId), "", cls.Discount, 0, 0, 0, "");
                    cls.Items.Add(q);
                }
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
            }
            return cls;
        }
        /// <summary>
        /// The product Id serves as the row's item id. An out-of-range position is logged and gives
        /// 0.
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
                return 0;
            }
        }
        /// <summary>
        /// Handles typing in the primary editor: it parses the text with "/" as the decimal point,
        /// mirrors the result into the secondary editor, then adds or sets the quantity without
        /// rebinding the list. Input that does not parse gives 0, which removes an existing line.
        /// </summary>
        async void QtChanged(object sender, TextChangedEventArgs e)
        {
            if (isEditing)
                return;
            View v = (View)((View)sender).Parent.Parent;
            var vh = recycler.GetChildViewHolder(v) as ProductsFactorViewHolder;
            int pos = recycler.GetChildAdapterPosition(v);
            var vahed = new ClsprdVahedMulti(Items[pos].Id);
            EditText vt = (EditText)sender;
            int ID = 0;
            int.TryParse(vt.GetTag(vt.Id).ToString(),out ID);

            float t = 0;
            float.TryParse(vt.Text.Replace("/", Text.DecimalPoint), out t);
            lock (lockk)
            {
                isEditing = true;
                // Example: typing "3/5" with a V2Qt of 7 gives 3.5, and the secondary editor shows
                // 0.50.
                vh.Value2.Text = (t / vahed.V2Qt).ToString("N2");
                isEditing = false;
            }
            var cls = Factor;
            if (cls.Items.Where(x => x.ProductId == ID).Count() == 0)
            {
                cls = AddQT(ID, t, cls, true, pos);
            }
            else
            {
                cls = SetQT(ID, t, cls);
            }
            await cls.AutoSaveOnThread();
            Factor = cls;
            OnInventoryChanged(new EventArgs());
        }
        /// <summary>
        /// Nothing is cached here; every read and write goes straight to the activity. A context
        /// that is not an IFactor throws InvalidCastException.
        /// </summary>
        public ClsPishFactor Factor { get => ((IFactor)context).Factor; set => ((IFactor)context).Factor = value; }
        public override int ItemCount
        {
            get { return Items.Count; }
        }

        /// <summary>
        /// Built once on first use and then reused. It always filters from originalList, not from
        /// the current Items.
        /// </summary>
        public Filter Filter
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
        /// The null-conditional call makes raising the event harmless when there are no
        /// subscribers.
        /// </summary>
        protected void OnInventoryChanged(EventArgs e)
        {
            SumChanged?.Invoke(this, e);

        }

        /// <summary>
        /// Explicit implementation so callers holding IProductAdapter can request a full rebind.
        /// </summary>
        // This list keeps the order it is given and shows the first sell price only.
        public IEnumerable<ClsProducts> Sort(IEnumerable<ClsProducts> items) => items;
        /// <summary>
        /// The requested level is ignored, and rows keep showing PriceInList.
        /// </summary>
        public void ChangePriceLevel(Enum.ProductPriceLevel level) { }

        /// <summary>
        /// Rebinds every visible row, so each editor picks up the current quantities from Factor.
        /// </summary>
        void IProductAdapter.NotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
        }

        /// <summary>
        /// Looks up each row's controls once per inflated view, so binding a recycled row needs no
        /// further FindViewById calls.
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
            public PersianTextView InventoryLable { get; set; }
            public ImageView EditIcon { get; set; }
            public LinearLayout PriceContainer { get; set; }
            public ProductsFactorViewHolder(View view) : base(view)
            {
                Decrease = view.FindViewById<PersianTextView>(Resource.Id.Decrease);
                Increase =  view.FindViewById<PersianTextView>(Resource.Id.Increase);
                Value = view.FindViewById<EditText>(Resource.Id.QTValue);
                Decrease2 = view.FindViewById<PersianTextView>(Resource.Id.Decrease2);
                Increase2 = view.FindViewById<PersianTextView>(Resource.Id.Increase2);
                Value2 = view.FindViewById<EditText>(Resource.Id.QTValue2);
                Name = view.FindViewById<PersianTextView>(Resource.Id.RPRF_TV_PN);
                Image = view.FindViewById<ImageView>(Resource.Id.RPRF_IV_P);
                Price = view.FindViewById<PersianTextView>(Resource.Id.RPRF_TV_Price);
                Inventory = view.FindViewById<PersianTextView>(Resource.Id.Inventory);
                InventoryLable = view.FindViewById<PersianTextView>(Resource.Id.InventoryLable);
                EditIcon = view.FindViewById<ImageView>(Resource.Id.editIcon);
                PriceContainer = view.FindViewById<LinearLayout>(Resource.Id.PriceContainer);
            }
        }
    }
}
