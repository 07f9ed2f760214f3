/*
 * Shows products in a RecyclerView grid where each row edits an order quantity in two units: a
 * base count and a secondary unit worth V2Qt base units. Typed text and the plus and minus buttons
 * for either unit each find their row by climbing two parents from the tapped view, work out a new
 * quantity, and apply it to the order held by the host activity through AddQT or SetQT. Each of
 * these handlers awaits AutoSaveOnThread, writes the order back to Factor and then raises
 * SumChanged so listeners can recompute totals. The isEditing flag, toggled under lockk, marks
 * text that code sets, so the TextChanged handlers skip it instead of reacting to their own
 * writes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V4.App;
using IXRIVAN.Fragments;
using Square.Picasso;
using IXRIVAN.DAL;
using IXRIVAN.Interfaces;
using IXRIVAN.Classes;
using Android.Text;
using System.Collections;
using IXRIVAN.ViewAux;

namespace IXRIVAN.Adapters
{
    /// <summary>
    /// Implements the filter, product-adapter and total-sum contracts; the order itself is not
    /// stored here but is read and written through Factor.
    /// </summary>
    class MediumGridProductListAdapter : RecyclerView.Adapter, IFilterable, IProductAdapter, ITotalSum
    {
        /// <summary>
        /// Created on the first read of Filter and reused afterwards; it receives this adapter and
        /// the list captured at construction.
        /// </summary>
        private ProductFilter filter;
        private Android.App.Activity context;
        /// <summary>
        /// Holds the same list instance as Items right after construction, and Filter builds its
        /// filter from it.
        /// </summary>
        private IEnumerable<ClsProducts> originalList;
        private RecyclerView recycler;
        /// <summary>
        /// True while code writes OrderCount or OrderCount2, so their TextChanged handlers return
        /// early; the plus and minus handlers also return when it is set.
        /// </summary>
        private bool isEditing;

        /// <summary>
        /// Raised from Img_click with the product id and the tapped image.
        /// </summary>
        public event ClickEventHandler Click;
        public List<ClsProducts> Items { get; set; }


        public override int ItemCount
        {
            get
            {
                return Items.Count;
            }
        }

        public Filter Filter
        {
            get
            {
                // Lazy creation means a filter is only built if something asks for it.
                if (filter == null)
                {
                    filter = new ProductFilter(this, originalList, context);
                }
                return filter;
            }
        }

        public MediumGridProductListAdapter(IEnumerable<ClsProducts> products, Activity context, RecyclerView recycler)
        {
            try
            {
                this.context = context;
                // Materializes the input once so that ItemCount and position-based indexing work
                // on a list.
                originalList = Items = products.ToList();
                this.recycler = recycler;


            }
            catch (System.Exception e)
            {
                Loger.StartLog(e);
            }

        }


        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as MediumGridProductViewHolder;

            var item = Items[position];
            // Looked up on every bind from the product id; V2Id decides whether the secondary-unit
            // controls show, and V2Qt converts base quantities into that unit.
            var vahed = new ClsprdVahedMulti(item.Id);

            // Each control carries the product id as a string tag keyed by its own view Id, and
            // the click and text handlers parse it back; rebinding gives a recycled holder the
            // current row's id.
            viewHolder.Minus.SetTag(viewHolder.Minus.Id, item.Id.ToString());
            viewHolder.Plus.SetTag(viewHolder.Plus.Id, item.Id.ToString());
            viewHolder.OrderCount.SetTag(viewHolder.OrderCount.Id, item.Id.ToString());
            viewHolder.Minus2.SetTag(viewHolder.Minus2.Id, item.Id.ToString());
            viewHolder.Plus2.SetTag(viewHolder.Plus2.Id, item.Id.ToString());
            viewHolder.OrderCount2.SetTag(viewHolder.OrderCount2.Id, item.Id.ToString());


            // Removing before adding keeps a single subscription even when a recycled holder is
            // bound again.
            viewHolder.PriceContainer.Click -= PriceContainer_Click;
            viewHolder.PriceContainer.Click += PriceContainer_Click;

            viewHolder.EditIcon.SetColorFilter(Android.Graphics.Color.DarkOrange);

            viewHolder.Name.Text = item.Name;
            // N0 shows the first sell price with group separators and no decimals, e.g. 12500
            // becomes 12,500 in a culture that groups with commas.
            viewHolder.Price.Text = item.Sell1.ToString("N0");

            // Rows without a web image fall back to the bundled default drawable.
            if (!string.IsNullOrEmpty(item.WebImage))
                Picasso.With(context).Load(item.WebImage).Into(viewHolder.ProductImage);
            else
                viewHolder.ProductImage.SetImageResource(Resource.Drawable.DefaultProductImage);


            // Every handler gets the same unsubscribe-then-subscribe treatment, done under lockk.
            lock (lockk)
            {
                viewHolder.ProductImage.Click -= Img_click;
                viewHolder.ProductImage.Click += Img_click;

                viewHolder.Plus.Click -= IncDec_Click;
                viewHolder.Plus.Click += IncDec_Click;

                viewHolder.Minus.Click -= IncDec_Click;
                viewHolder.Minus.Click += IncDec_Click;

                viewHolder.Plus2.Click -= IncDec2_Click;
                viewHolder.Plus2.Click += IncDec2_Click;

                viewHolder.Minus2.Click -= IncDec2_Click;
                viewHolder.Minus2.Click += IncDec2_Click;


                viewHolder.OrderCount.TextChanged -= OrderCount_TextChanged;
                viewHolder.OrderCount.TextChanged += OrderCount_TextChanged;

                viewHolder.OrderCount2.TextChanged -= OrderCount2_TextChanged;
                viewHolder.OrderCount2.TextChanged += OrderCount2_TextChanged;
            }

            // Invisible rather than Gone keeps the space of the secondary controls in the layout;
            // the description only shows when there is no secondary unit.
            if (vahed.V2Id > 0)
            {
                viewHolder.Minus2.Visibility = ViewStates.Visible;
                viewHolder.Plus2.Visibility = ViewStates.Visible;
                viewHolder.OrderCount2.Visibility = ViewStates.Visible;
                viewHolder.Description.Visibility = ViewStates.Gone;

            }
            else
            {
                viewHolder.Minus2.Visibility = ViewStates.Invisible;
                viewHolder.Plus2.Visibility = ViewStates.Invisible;
                viewHolder.OrderCount2.Visibility = ViewStates.Invisible;
                viewHolder.Description.Visibility = ViewStates.Visible;
            }

            viewHolder.Description.Text = item.Description;
            lock (lockk)
            {
                // Set before writing text so that the TextChanged handlers fired by these
                // assignments return early.
                isEditing = true;
                // FirstOrDefault yields 0 when the order has no line for the product, so the field
                // shows 0; the decimal separator is displayed as / and the handlers swap it back
                // before parsing.
                viewHolder.OrderCount.Text = Factor.Items.Where(e => e.ProductId == item.Id).Select(e => e.Quantity).FirstOrDefault().ToString().Replace(Text.DecimalPoint, "/");
                // Shows the base quantity in secondary units: a line of 12 with V2Qt 6 displays
                // 2.00, with its separator shown as /.
                viewHolder.OrderCount2.Text = Factor.Items.Where(e => e.ProductId == item.Id).Select(e => e.Quantity / vahed.V2Qt).FirstOrDefault().ToString("N2").Replace(Text.DecimalPoint, "/");
                isEditing = false;
            }
        }

        private void PriceContainer_Click(object sender, EventArgs e)
        {
            // The tapped view sits two levels below the RecyclerView child, so climbing two
            // parents gives the row whose adapter position is needed.
            var parent = (((View)sender).Parent) as View;
            var recyclerItem = parent.Parent as View;
            var position = recycler.GetChildAdapterPosition(recyclerItem);

            var existingLines = Factor.Items.Where(x => x.ProductId == Items[position].Id);
            ClsPishfactorDetails item;

            //if doesn't exist create a new instance else load the existing one
            if (existingLines.Count() == 0)
            {
                item = new ClsPishfactorDetails();
                item.ProductId = Items[position].Id;
            }
            else
            {
                item = existingLines.First();
            }

            // A newly created detail is not added to the order here; the dialog receives it
            // together with the order's HId.
            var factorItemDialogFragment = IXRIVAN.Fragments.Factor.FactorItemDialogFragment.NewInstance(item, Factor.HId);
            factorItemDialogFragment.Show(((AppCompatActivity)context).SupportFragmentManager, "detailPicker");
        }

        /// <summary>
        /// Raises SumChanged; each quantity handler calls this after the order is saved.
        /// </summary>
        protected void OnInventoryChanged(EventArgs e)
        {
            SumChanged?.Invoke(this, e);
        }

        public event EventHandler SumChanged;

        /// <summary>
        /// Converts a secondary-unit entry to base units and stores it with SetQT: typing 2 with
        /// V2Qt 6 writes 12 into OrderCount and sets the line to 12. Text that doesn't parse leaves
        /// temp at 0, so SetQT removes the product's line.
        /// </summary>
        private async void OrderCount2_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (isEditing)
                return;

            var parent = (((View)sender).Parent) as View;
            var recyclerItem = parent.Parent as View;
            var vh = recycler.GetChildViewHolder(recyclerItem) as MediumGridProductViewHolder;
            var position = recycler.GetChildAdapterPosition(recyclerItem);

            var vahed = new ClsprdVahedMulti(Items[position].Id);

            double temp;
            double.TryParse(vh.OrderCount2.Text.Replace("/", Text.DecimalPoint), out temp);


            lock (lockk)
            {
                isEditing = true;
                // Written under the isEditing guard so that OrderCount_TextChanged does not fire
                // back into this handler.
                vh.OrderCount.Text = (temp * vahed.V2Qt).ToString();
                isEditing = false;
            }


            var TempFactor = Factor;
            // SetQT adds the line when it is missing and the quantity is positive, and removes it
            // when the quantity is 0.
            TempFactor = SetQT(Items[position].Id, (float)(temp * vahed.V2Qt), TempFactor);
            await TempFactor.AutoSaveOnThread();
            // The order is assigned back to Factor only after the save completes.
            Factor = TempFactor;

            OnInventoryChanged(new EventArgs());
        }

        /// <summary>
        /// Handles typed base quantities. The product id comes from the field's tag and the text is
        /// parsed with / read as the decimal separator; typing 12 with V2Qt 6 shows 2.00 in
        /// OrderCount2.
        /// </summary>
        private async void OrderCount_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (isEditing)
                return;

            var parent = (((View)sender).Parent) as View;
            var recyclerItem = parent.Parent as View;
            var vh = recycler.GetChildViewHolder(recyclerItem) as MediumGridProductViewHolder;
            var position = recycler.GetChildAdapterPosition(recyclerItem);
            var vahed = new ClsprdVahedMulti(Items[position].Id);


            var viewItem = (EditText)sender;

            var ID = 0;
            int.TryParse(viewItem.GetTag(viewItem.Id).ToString(), out ID);

            var QT = 0f;
            float.TryParse(viewItem.Text.Replace("/", Text.DecimalPoint), out QT);

            lock (lockk)
            {
                isEditing = true;
                vh.OrderCount2.Text = (QT / vahed.V2Qt).ToString("N2");
                isEditing = false;
            }

            var TempFactor = Factor;
            // A product without a line goes through AddQT, which only creates a line through SetQT
            // when QT is positive; otherwise SetQT overwrites the line or, for 0, removes it.
            if (TempFactor.Items.Where(x => x.ProductId == ID).Count() == 0)
                TempFactor = AddQT(ID, QT, TempFactor, true, position);
            else
                TempFactor = SetQT(ID, QT, TempFactor);

            await TempFactor.AutoSaveOnThread();
            Factor = TempFactor;

            OnInventoryChanged(new EventArgs());

        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // attachToRoot is false because the RecyclerView attaches row views itself.
            var view = LayoutInflater.From(parent.Context).Inflate(IXRIVAN.Resource.Layout.productItem, parent, false);
            var vh = new MediumGridProductViewHolder(view);
            return vh;
        }

        /// <summary>
        /// Carries the product id and the image view that was tapped.
        /// </summary>
        public delegate void ClickEventHandler(int PRDID, ImageView IMG);

        /// <summary>
        /// Any exception thrown by a Click subscriber is logged rather than raised into the UI
        /// event.
        /// </summary>
        protected virtual void OnClick(int PRDID, ImageView IMG)
        {
            try
            {
                if (Click != null)
                    Click(PRDID, IMG);
            }
            catch (System.Exception e)
            {
                Loger.StartLog(e);
            }
        }

        private void Img_click(object sender, EventArgs ea)
        {
            try
            {
                var image = (ImageView)sender;
                var ID = 0;
                // A tag that fails to parse leaves ID at 0; any exception while reading it is
                // logged by the catch below.
                int.TryParse(image.GetTag(image.Id).ToString(), out ID);
                OnClick(ID, image);
            }
            catch (System.Exception e)
            {
                Loger.StartLog(e);
            }
        }

        /// <summary>
        /// Steps the base quantity by one. The button text decides the direction: text containing +
        /// adds, any other text subtracts.
        /// </summary>
        private async void IncDec_Click(object sender, EventArgs ea)
        {
            if (isEditing)
                return;
            try
            {
                var parent = (((View)sender).Parent) as View;
                var recyclerItem = parent.Parent as View;
                var vh = recycler.GetChildViewHolder(recyclerItem) as MediumGridProductViewHolder;
                var position = recycler.GetChildAdapterPosition(recyclerItem);
                var TempFactor = Factor;

                var viewItem = (PersianTextView)sender;
                var ID = 0;
                int.TryParse(viewItem.GetTag(viewItem.Id).ToString(), out ID);
                var vahed = new ClsprdVahedMulti(ID);

                if (viewItem.Text.Contains("+"))
                    TempFactor = AddQT(ID, 1f, TempFactor, false, position);
                else
                    TempFactor = AddQT(ID, -1f, TempFactor, false, position);


                var temp = TempFactor.Items.Where(x => x.ProductId == ID);
                if (temp.Count() > 0)
                {
                    // V2Qt is checked before dividing; Post queues the write so that it runs on
                    // the UI thread after this handler returns.
                    if (vahed.V2Qt != 0)
                        vh.OrderCount2.Post(() =>
                        {
                            lock (lockk)
                            {
                                isEditing = true;
                                // Example: a line at 5 with V2Qt 6, pressed +, reaches 6 and shows
                                // 1.00 with / as its separator.
                                vh.OrderCount2.Text = (temp.ToList()[0].Quantity / vahed.V2Qt).ToString("N2").Replace(Text.DecimalPoint, "/");
                                isEditing = false;
                            }
                        });
                }
                else
                    if (vahed.V2Qt != 0)
                    vh.OrderCount.Post(() =>
                    {
                        lock (lockk)
                        {
                            isEditing = true;
                            vh.OrderCount2.Text = 0.ToString("N2");
                            isEditing = false;
                        }
                    });


                await TempFactor.AutoSaveOnThread();
                Factor = TempFactor;


                // Rebinding the row rewrites OrderCount from the saved order, and isEditing guards
                // that write.
                NotifyItemChanged(position);
                OnInventoryChanged(new EventArgs());
            }
            catch (System.Exception e)
            {
                Loger.StartLog(e);
            }
        }

        /// <summary>
        /// Steps the quantity by one whole secondary unit, V2Qt base units at a time, then
        /// refreshes OrderCount to match.
        /// </summary>
        private async void IncDec2_Click(object sender, EventArgs ea)
        {
            if (isEditing)
                return;
            try
            {
                var parent = (((View)sender).Parent) as View;
                var recyclerItem = parent.Parent as View;
                var vh = recycler.GetChildViewHolder(recyclerItem) as MediumGridProductViewHolder;
                var position = recycler.GetChildAdapterPosition(recyclerItem);
                var TempFactor = Factor;

                var viewItem = (PersianTextView)sender;
                var ID = 0;
                int.TryParse(viewItem.GetTag(viewItem.Id).ToString(), out ID);
                var vahed = new ClsprdVahedMulti(ID);

                // Example: a line at 2 with V2Qt 6, pressed minus, becomes -4; AddQT drops it and
                // OrderCount is posted as 0.
                if (viewItem.Text.Contains("+"))
                    TempFactor = AddQT(ID, (float)vahed.V2Qt, TempFactor, false, position);
                else
                    TempFactor = AddQT(ID, -(float)vahed.V2Qt, TempFactor, false, position);

                var temp = TempFactor.Items.Where(x => x.ProductId == ID);
                if (temp.Count() > 0)
                {
                    if (vahed.V2Qt != 0)
                        vh.OrderCount.Post(() =>
                        {
                            lock (lockk)
                            {
                                isEditing = true;
                                vh.OrderCount.Text = temp.ToList()[0].Quantity.ToString().Replace(Text.DecimalPoint, "/");
                                isEditing = false;
                            }
                        });

                }
                else
                    if (vahed.V2Qt != 0)
                    vh.OrderCount.Post(() =>
                    {
                        lock (lockk)
                        {
                            isEditing = true;
                            vh.OrderCount.Text = 0.ToString();
                            isEditing = false;
                        }
                    });

                await TempFactor.AutoSaveOnThread();
                Factor = TempFactor;

                NotifyItemChanged(position);
                OnInventoryChanged(new EventArgs());
            }
            catch (System.Exception e)
            {
                Loger.StartLog(e);
            }
        }

        /// <summary>
        /// Adds Count to the first line for ID, or for an absent product hands off to SetQT, which
        /// only creates a line for a positive count. Lines left at zero or below are then dropped
        /// by replacing Items with a filtered list. On an exception it logs and returns the order
        /// as modified so far.
        /// </summary>
        private ClsPishFactor AddQT(int ID, float Count, ClsPishFactor cls, bool fromEditText, int position)
        {
            try
            {

                float Temp = Count;

                bool done = false;
                for (int i = 0; i < cls.Items.Count; i++)
                {
                    if (cls.Items[i].ProductId == ID)
                    {
                        done = true;

                        cls.Items[i].Quantity += Count;

                        Temp = (float)cls.Items[i].Quantity;


                        break;
                    }
                }

                if (done == false)
                {
                    cls = SetQT(ID, Count, cls);

                }

                cls.Items = cls.Items.Where(e => e.Quantity > 0).ToList();

            }
            catch (System.Exception e)
            {
                Loger.StartLog(e);
            }

            return cls;

        }

        /// <summary>
        /// Overwrites a product's quantity: a positive QT updates the first matching line and
        /// stops, a QT of 0 removes a matching line, and a negative QT changes nothing.
        /// </summary>
        private ClsPishFactor SetQT(int ID, float QT, ClsPishFactor cls)
        {
            try
            {
                bool done = false;

                for (int i = 0; i < cls.Items.Count; i++)
                {
                    if (cls.Items[i].ProductId == ID && QT > 0)
                    {
                        cls.Items[i].Quantity = QT;
                        done = true;
                        break;
                    }
                    else if (cls.Items[i].ProductId == ID && QT == 0)
                    {
                        cls.Items.RemoveAt(i);
                    }
                }
                if (done == false && QT > 0)
                {
                    // The new line takes its unit price from the product's Sell1, its depot from
                    // the logged-in user's DepotId made non-negative, and its discount from the
                    // order's Discount.
                    ClsProducts product = new ClsProducts(ID);
                    ClsPishfactorDetails temp = new ClsPishfactorDetails(0, ID, QT, product.Sell1, (short)Math.Abs(new ClsUser(LoginInfo.GetUserAccId()).DepotId), "", cls.Discount, 0, 0, 0, "");
                    cls.Items.Add(temp);
                }
            }
            catch (System.Exception e)
            {
                Loger.StartLog(e);
            }
            return cls;
        }


        /// <summary>
        /// Looks up the row's views once, when the row is inflated; there are two counter groups,
        /// one per unit.
        /// </summary>
        private class MediumGridProductViewHolder : RecyclerView.ViewHolder
        {

            public ImageView ProductImage { get; set; }
            public PersianTextView Price { get; set; }
            public PersianTextView Name { get; set; }
            public PersianEditText OrderCount { get; set; }
            public PersianTextView Plus { get; set; }
            public PersianTextView Minus { get; set; }

            public PersianEditText OrderCount2 { get; set; }
            public PersianTextView Plus2 { get; set; }
            public PersianTextView Minus2 { get; set; }

            public PersianTextView Description { get; set; }

            public ImageView EditIcon { get; set; }
            public LinearLayout PriceContainer { get; set; }


            public MediumGridProductViewHolder(View itemView) : base(itemView)
            {

                ProductImage = itemView.FindViewById<ImageView>(Resource.Id.NewProductImage);

                Price = itemView.FindViewById<PersianTextView>(Resource.Id.Price);

                Name = itemView.FindViewById<PersianTextView>(Resource.Id.ProductName);
                Plus = itemView.FindViewById<PersianTextView>(Resource.Id.Plus);
                Minus = itemView.FindViewById<PersianTextView>(Resource.Id.Minus);

                OrderCount = itemView.FindViewById<PersianEditText>(Resource.Id.OrderCount);

                Plus2 = itemView.FindViewById<PersianTextView>(Resource.Id.Plus2);
                Minus2 = itemView.FindViewById<PersianTextView>(Resource.Id.Minus2);

                OrderCount2 = itemView.FindViewById<PersianEditText>(Resource.Id.OrderCount2);

                Description = itemView.FindViewById<PersianTextView>(Resource.Id.Description);

                EditIcon = itemView.FindViewById<ImageView>(Resource.Id.Price_Edit_Icon);
                PriceContainer = itemView.FindViewById<LinearLayout>(Resource.Id.PriceContainer);
            }
        }

        /// <summary>
        /// The order lives on the host activity, which must implement IFactor or the cast throws
        /// InvalidCastException.
        /// </summary>
        public ClsPishFactor Factor { get => ((IFactor)context).Factor; set => ((IFactor)context).Factor = value; }

        // This list keeps the order it is given and shows the first sell price only.
        public IEnumerable<ClsProducts> Sort(IEnumerable<ClsProducts> items) => items;
        public void ChangePriceLevel(Enum.ProductPriceLevel level) { }

        /// <summary>
        /// Explicit interface member that forwards to the RecyclerView base, so callers holding
        /// IProductAdapter refresh every row.
        /// </summary>
        void IProductAdapter.NotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
        }

        /// <summary>
        /// Shared by every block that toggles isEditing and by the handler wiring in
        /// OnBindViewHolder.
        /// </summary>
        private object lockk = new object();
    }
}
