/*
 * Binds a list of ClsGardeshHesab movements to an Android list, one row per movement, showing the
 * net amount, remaining balance and date, with debit, credit and row-count totals written into
 * views of the hosting activity. The constructor sorts the input by Sort, keeps it as both the
 * original and the displayed list, and calls RefreshSums, which fills the totals and resets the
 * per-row expansion flags in IsTafsili. Tapping a row toggles a panel of child rows built from the
 * movement's TafsiliItems. When IsFactor is true the panel has a header, one line per good and
 * footer lines for Avarez, Keraye, Discount and Tax; otherwise it has a header and one line per
 * detail. GardeshFilter searches the original list by AutoDescriptionShort, re-sorts the matches,
 * swaps them into items and calls RefreshSums again, so totals and expansion state follow the rows
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Widget;
using Android.App;
using Android.Views;
using Java.IO;
using Android.Content;
using Java.Net;
using IXRIVAN.DAL;
using IXRIVAN.Enum;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Graphics.Drawables.Shapes;

namespace IXRIVAN
{
    /// <summary>
    /// Implements IFilterable so a search can narrow the rows through the Filter property; every
    /// position-based method reads the items field, which the filter replaces.
    /// </summary>
    class RPT_SanadDet_Adapter : BaseAdapter<ClsGardeshHesab>, IFilterable
    {
        /// <summary>
        /// Rows currently displayed, public so GardeshFilter can replace it. GetView, the click
        /// handler and the Aghlam helpers that take an index all read this list, so it must be the
        /// list the views were last bound to.
        /// </summary>
        public List<ClsGardeshHesab> items;
        /// <summary>
        /// Created on the first read of Filter and reused afterwards.
        /// </summary>
        GardeshFilter filter;
        /// <summary>
        /// One expansion flag per row of items, indexed by position; RefreshSums rebuilds it with
        /// every flag false, and GetView and TafsiliClick read and flip it.
        /// </summary>
        List<bool> IsTafsili;
        private Activity context;
        /// <summary>
        /// Full list given to the constructor; the filter searches this list rather than the
        /// current items, so each new search starts again from every row.
        /// </summary>
        private List<ClsGardeshHesab> originalItems;
        /// <summary>
        /// Ordering applied in the constructor and applied again by the filter to its matches.
        /// </summary>
        private Sort sort;

        /// <summary>
        /// Sort.Date orders oldest first, Sort.DateDescending newest first, and any other value
        /// keeps the caller's order. The activity must already contain the summary views, because
        /// the constructor and RefreshSums look them up on it; errors are logged rather than
        /// thrown.
        /// </summary>
        public RPT_SanadDet_Adapter(Activity context, List<ClsGardeshHesab> items, Sort sort)
            : base()
        {
            try
            {
                // A null list is treated as empty so Count and RefreshSums still have a list to
                // work on.
                if (items == null)
                    items = new List<ClsGardeshHesab>();

                this.context = context;

                if (sort == Sort.Date)
                {
                    // ToList builds a new list here, so the caller's list is not reordered; with
                    // any other sort the caller's list itself is kept.
                    items = items.OrderBy(x => x.Date).ToList();
                }
                else
                {
                    if (sort == Sort.DateDescending)
                    {
                        items = items.OrderByDescending(x => x.Date).ToList();
                    }
                }

                // Both fields start as the same list; the filter later gives items a new list and
                // leaves originalItems unchanged.
                this.originalItems = this.items = items;
                this.sort = sort;

                // The debit total gets a dark red background and the credit total a dark green
                // one; RefreshSums fills in their text.
                context.FindViewById<TextView>(Resource.Id.RPT_SanadDet_Summery_Debit_TextView_Price).SetBackgroundColor(Android.Graphics.Color.DarkRed);
                context.FindViewById<TextView>(Resource.Id.RPT_SanadDet_Summery_Credit_TextView_Price).SetBackgroundColor(Android.Graphics.Color.DarkGreen);

               
                
                
                // Must run after items is set, because it sums items and sizes IsTafsili to match,
                // and GetView indexes IsTafsili by position.
                this.RefreshSums();
                
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
            
        }
        /// <summary>
        /// Returns the movement's AsId as the row id; an out-of-range position is logged and gives
        /// 0.
        /// </summary>
        public override long GetItemId(int position)
        {
            try
            {
                return items[position].AsId;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return 0;
            }
        }
        /// <summary>
        /// An out-of-range position is logged and returns a new empty ClsGardeshHesab instead of
        /// throwing.
        /// </summary>
        public override ClsGardeshHesab this[int position]
        {
            get
            {
                try
                {
                    return items[position];
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return new ClsGardeshHesab();
                }
            }
        }
        /// <summary>
        /// If items cannot be read, the error is logged and the count is 0.
        /// </summary>
        public override int Count
        {
            get
            {
                try
                {
                    return items.Count;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return 0;
                }
            }
        }
        /// <summary>
        /// Built lazily over originalItems with the adapter's sort. If building fails, a filter
        /// over an empty list is returned without being stored, so the next read tries again.
        /// </summary>
        public Filter Filter
        {
            get
            {
                try
                {
                    if (filter == null)
                    {
                        filter = new GardeshFilter(originalItems, this, sort);
                    }
                    return filter;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return new GardeshFilter(new List<ClsGardeshHesab>(), this, sort);
                }
            }
        }
        /// <summary>
        /// Reuses convertView through the SanadDetViewHolder kept in its Tag, so layout lookups and
        /// the click handler are set up once per inflated row view. Each bind updates the holder's
        /// Index, fills the amounts and colors, then rebuilds the Aghlam children when IsTafsili
        /// marks the row as expanded. On failure the error is logged and null is returned.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                SanadDetViewHolder view;

                ClsGardeshHesab item = items[position];
                View v = convertView;
                if (v == null)
                {
                    // Inflated without a parent; the list view attaches the returned view itself.
                    v = context.LayoutInflater.Inflate(Resource.Layout.RPT_SanadDet_Row, null);
                    view = new SanadDetViewHolder();

                    view.Price = v.FindViewById<TextView>(Resource.Id.RPT_SanadDet_Row_TextView_Price);
                    view.PriceRyal = v.FindViewById<TextView>(Resource.Id.RPT_SanadDet_Row_TextView_PriceRyal);

                    view.Remaining = v.FindViewById<TextView>(Resource.Id.RPT_SanadDet_Row_TextView_Remaining);
                    view.RemainingRyal = v.FindViewById<TextView>(Resource.Id.RPT_SanadDet_Row_TextView_RemainingRyal);

                    view.Date = v.FindViewById<TextView>(Resource.Id.RPT_SanadDet_Row_TextView_Date);

                    view.Type = v.FindViewById<TextView>(Resource.Id.RPT_SanadDet_Row_TextView_Type);
                    view.TypeImage = v.FindViewById<ImageView>(Resource.Id.RPT_SanadDet_Row_ImageView_Type);

                    view.Aghlam = v.FindViewById<LinearLayout>(Resource.Id.RPT_SanadDet_Row_LinearLayout_Aghlam);
                    view.Description = v.FindViewById<TextView>(Resource.Id.RPT_SanadDet_Row_TextView_Description);

                    view.Index = position;

                    // The handler is attached only to newly inflated views. A recycled view keeps
                    // its single handler and finds its current row through Tag.Index, which each
                    // bind updates.
                    v.Click += TafsiliClick;

                    v.Tag = view;
                }
                else
                {
                    view = v.Tag as SanadDetViewHolder;
                    // A recycled view may still hold child rows from another movement, so they are
                    // cleared before this row decides whether to rebuild them.
                    view.Aghlam.RemoveAllViews();
                }

                // fill local data
                view.Date.Text = item.DateSh;
                // Net amount is Credit minus Debit. For example, Debit 500 and Credit 200 gives
                // -300, which the next branch colors red with a down arrow.
                view.Price.Text = (item.Credit - item.Debit).ToString("N0");
                view.Type.Text = item.AutoDescriptionShort;
                view.Index = position;

                // The debit branch applies only when debit is larger and positive, and the credit
                // branch likewise. Equal amounts fall through to the last branch, which sets only
                // a black text color.
                if (item.Debit > item.Credit && item.Debit > 0)
                {
                    view.Price.SetTextColor(Android.Graphics.Color.ParseColor("#ca2424"));
                    view.TypeImage.SetImageResource(Resource.Drawable.Down);
                    view.TypeImage.SetColorFilter(Android.Graphics.Color.Argb(255, 255, 0, 0));
                    view.PriceRyal.SetBackgroundResource(Resource.Drawable.ic_rial_dark);

                    
                    
                }
                else if (item.Credit > item.Debit && item.Credit > 0)
                {
                    view.Price.SetTextColor(Android.Graphics.Color.ParseColor("#29aa1c"));
                    view.TypeImage.SetImageResource(Resource.Drawable.Up);
                    view.TypeImage.SetColorFilter(Android.Graphics.Color.Argb(255, 0, 255, 0));
                    view.PriceRyal.SetBackgroundResource(Resource.Drawable.ic_rial_green);
                }
                else
                {
                    view.Price.SetTextColor(Android.Graphics.Color.ParseColor("#000000"));
                }

                // The remaining balance is shown as its absolute value, and the color carries the
                // sign: positive is green, negative is red. For example, Rem -1200 shows 1200,
                // grouped by N0, in red.
                if (item.Rem > 0)
                {
                    view.Remaining.SetTextColor(Android.Graphics.Color.ParseColor("#29aa1c"));
                    view.Remaining.Text = Math.Abs(item.Rem).ToString("N0");
                    view.RemainingRyal.SetBackgroundResource(Resource.Drawable.ic_rial_green);
                    view.RemainingRyal.Visibility = ViewStates.Visible;
                }
                else if (item.Rem < 0)
                {
                    view.Remaining.SetTextColor(Android.Graphics.Color.ParseColor("#ca2424"));
                    view.Remaining.Text = Math.Abs(item.Rem).ToString("N0");
                    view.RemainingRyal.SetBackgroundResource(Resource.Drawable.ic_rial_dark);
                    view.RemainingRyal.Visibility = ViewStates.Visible;
                }
                else
                {
                    // A zero balance shows a fixed label and hides the currency icon. Invisible
                    // keeps the icon's space, so the row layout does not shift.
                    view.Remaining.Text = "تسویه";
                    view.Remaining.SetTextColor(Android.Graphics.Color.ParseColor("#000000"));
                    view.RemainingRyal.Visibility = ViewStates.Invisible;
                }


                // fill tafsilies
                if (IsTafsili[position])
                {
                    // generate aghlam
                    int aghlamCount = GetAghlamCount(view.Index);
                    ClsGardeshHesab gardesh = items[position];

                    // Builds GetAghlamCount children, with position 0 as the header. Rows with
                    // IsFactor use the factor layout with footer lines, others the two-column
                    // layout. This is the same loop TafsiliClick runs on expand, so a recycled
                    // expanded row matches one expanded by a tap.
                    for (int i = 0; i < aghlamCount; i++)
                    {
                        if (gardesh.IsFactor)
                        {

                            view.Aghlam.AddView(GetViewFactor(i, view.Index));
                            view.Aghlam.Visibility = ViewStates.Visible;
                            view.Aghlam.Invalidate();
                        }
                        else
                        {
                            view.Aghlam.AddView(GetViewOther(i, view.Index));
                            view.Aghlam.Visibility = ViewStates.Visible;
                            view.Aghlam.Invalidate();
                        }
                    }
                }
                else
                {
                    // A collapsed row hides the panel; a recycled view's children were already
                    // removed above.
                    view.Aghlam.Visibility = ViewStates.Gone;
                }
                

                
                // return view
                return v;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return null;
            }
        }
        /// <summary>
        /// Toggles the tapped row's IsTafsili flag. Expanding builds the children only when the
        /// panel is empty and otherwise just shows it. Collapsing hides the panel and removes its
        /// children, so the next expand rebuilds them from current data. Unlike the other methods,
        /// errors here are logged and then rethrown.
        /// </summary>
        private void TafsiliClick(object sender, EventArgs e)
        {
            try
            {
                // Tag holds the holder set in GetView, and its Index is the position this view was
                // last bound to.
                SanadDetViewHolder view = (sender as View).Tag as SanadDetViewHolder;
                ClsGardeshHesab gardesh = items[view.Index];

                if (!IsTafsili[view.Index])
                {
                    IsTafsili[view.Index] = true;

                    if (view.Aghlam.ChildCount == 0)
                    {
                        // generate aghlam
                        int aghlamCount = GetAghlamCount(view.Index);


                        for (int i = 0; i < aghlamCount; i++)
                        {
                            if (gardesh.IsFactor)
                            {

                                view.Aghlam.AddView(GetViewFactor(i, view.Index));
                                view.Aghlam.Visibility = ViewStates.Visible;
                                view.Aghlam.Invalidate();
                            }
                            else
                            {
                                view.Aghlam.AddView(GetViewOther(i, view.Index));
                                view.Aghlam.Visibility = ViewStates.Visible;
                                view.Aghlam.Invalidate();
                            }


                        }
                    }
                    else
                    {
                        view.Aghlam.Visibility = ViewStates.Visible;
                    }
                    
                }
                else
                {
                    IsTafsili[view.Index] = false;

                    view.Aghlam.Visibility = ViewStates.Gone;
                    view.Aghlam.RemoveAllViews();
                }

            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                throw;
            }
        }

        #region Aghlam
        /// <summary>
        /// One header row plus one row per TafsiliItems entry; the Avarez, Keraye, Discount and Tax
        /// entries become footer lines. For example, 3 goods plus one tax entry give 5 rows: a
        /// header, 3 goods and 1 footer. A failure gives 0, so no children are built.
        /// </summary>
        private int GetAghlamCount(int index)
        {
            try
            {
                int itemCount = items[index].TafsiliItems.Count + (1);

                return itemCount;

            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return 0;
            }
        }
        /// <summary>
        /// Inflates a new four-column row and fills it according to GetItemAghlamType: 0 is the
        /// header, 1 is a good, and any other value, including -1, goes to SetFactorFooter. On
        /// failure the error is logged and null is returned.
        /// </summary>
        private View GetViewFactor(int position, int index)
        {
            FactorViewHolder factorViewHolder;

            
            try
            {
                factorViewHolder = new FactorViewHolder();
                View view = context.LayoutInflater.Inflate(Resource.Layout.RPT_SanadDet_Row_Factor, null);
                factorViewHolder.Count = view.FindViewById<TextView>(Resource.Id.RPT_SanadDet_Row_TextView_Count);
                factorViewHolder.Name = view.FindViewById<TextView>(Resource.Id.RPT_SanadDet_Row_TextView_Name);
                factorViewHolder.Sum = view.FindViewById<TextView>(Resource.Id.RPT_SanadDet_Row_TextView_Sum);
                factorViewHolder.UnitPrice = view.FindViewById<TextView>(Resource.Id.RPT_SanadDet_Row_TextView_UnitPrice);


                if (GetItemAghlamType(position, index) == 0)
                {
                    //Header
                    SetFactorHeader(ref factorViewHolder);
                }
                else if (GetItemAghlamType(position, index) == 1)
                {
                    // Body
                    SetFactorBody(position, index, ref factorViewHolder);
                }
                else
                {
                    //Footer
                    SetFactorFooter(position, index, ref factorViewHolder);

                }

                return view;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return null;
            }
        }
        /// <summary>
        /// Adds 10dp of top padding to every column to set footers apart from the goods. The dp
        /// value is converted with the display density and rounded: density 2.0 gives 10*2+0.5 =
        /// 20.5, cast to 20 px. The method then fills the name and amount for types 2 to 5.
        /// </summary>
        private void SetFactorFooter(int position, int index, ref FactorViewHolder fvh)
        {
            try
            {
                // convert dp to pixel
                float scale = Android.Content.Res.Resources.System.DisplayMetrics.Density;
                int padding_in_dp = 10;
                int padding_in_px = (int)(padding_in_dp * scale + 0.5f);

                fvh.Name.SetPadding(fvh.Name.PaddingLeft, padding_in_px, fvh.Name.PaddingRight, fvh.Name.PaddingBottom);
                fvh.Sum.SetPadding(fvh.Sum.PaddingLeft, padding_in_px, fvh.Sum.PaddingRight, fvh.Sum.PaddingBottom);
                fvh.Count.SetPadding(fvh.Count.PaddingLeft, padding_in_px, fvh.Count.PaddingRight, fvh.Count.PaddingBottom);
                fvh.UnitPrice.SetPadding(fvh.UnitPrice.PaddingLeft, padding_in_px, fvh.UnitPrice.PaddingRight, fvh.UnitPrice.PaddingBottom);
                
                if (GetItemAghlamType(position, index) == 2)
                {
                    // Avarez
                    fvh.Name.Text = "عوارض";
                    // The amount is Credit plus Debit of the single matching entry. It uses plain
                    // ToString, so unlike body rows it has no N0 grouping.
                    fvh.Sum.Text = (GetAvarez(index).Credit + GetAvarez(index).Debit).ToString();
                }

                if (GetItemAghlamType(position, index) == 3)
                {
                    // Keraye
                    fvh.Name.Text = "کرایه";
                    fvh.Sum.Text = (GetKeraye(index).Credit + GetKeraye(index).Debit).ToString();

                }

                if (GetItemAghlamType(position, index) == 4)
                {
                    // Discount
                    fvh.Name.Text = "تخفیف";
                    fvh.Sum.Text = (GetDiscount(index).Credit + GetDiscount(index).Debit).ToString();

                }

                if (GetItemAghlamType(position, index) == 5)
                {
                    // Tax
                    fvh.Name.Text = "مالیات";
                    fvh.Sum.Text = (GetTax(index).Credit + GetTax(index).Debit).ToString();

                }

                // Any type outside 1 to 5, such as -1 for a position with no known footer, leaves
                // the name and amount blank.
                if (GetItemAghlamType(position, index) < 1 || GetItemAghlamType(position, index) > 5)
                {
                    fvh.Name.Text = "";
                    fvh.Sum.Text = "";
                }

                // Footers never show a unit price or a quantity.
                fvh.UnitPrice.Text = "";
                fvh.Count.Text = "";
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }
        /// <summary>
        /// Fixed column titles for the goods table, one each for Name, Count, UnitPrice and Sum.
        /// </summary>
        private void SetFactorHeader(ref FactorViewHolder fvh)
        {
            try
            {
                fvh.Name.Text = "نام کالا";
                fvh.Count.Text = "تعداد";
                fvh.UnitPrice.Text = "فی";
                fvh.Sum.Text = "مجموع";
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }
        /// <summary>
        /// Drops the Avarez, Discount, Keraye and Tax entries present on this movement so only
        /// goods remain. It then shows the good at position - 1, because position 0 is the header.
        /// The removals must match those in GetItemAghlamType, or body positions would point at
        /// different goods. An index past the list is logged and leaves the row as inflated.
        /// </summary>
        private void SetFactorBody(int position, int index, ref FactorViewHolder fvh)
        {
            try
            {
                int aghlamCount = 1;
                List<ClsSanadDetTemp> list = items[index].TafsiliItems;
                if (HasAvarez(index))
                {
                    list = RemoveAvarez(list);
                    aghlamCount++;
                }
                if (HasDiscount(index))
                {
                    list = RemoveDiscount(list);
                    aghlamCount++;
                }
                if (HasKeraye(index))
                {
                    list = RemoveKeraye(list);
                    aghlamCount++;

                }
                if (HasTax(index))
                {
                    list = RemoveTax(list);
                    aghlamCount++;

                }
                    fvh.Name.Text = list[position - 1].FactorDescription;
                    fvh.Count.Text = list[position - 1].Qt.ToString();
                    fvh.UnitPrice.Text = list[position - 1].Price.ToString("N0");
                    fvh.Sum.Text = (list[position - 1].Credit + list[position - 1].Debit).ToString("N0");
                
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }
        /// <summary>
        /// Returns a new list without any buy, sell or return Avarez entries; the list passed in is
        /// not changed.
        /// </summary>
        private List<ClsSanadDetTemp> RemoveAvarez(List<ClsSanadDetTemp> list)
        {
            return list.Where(x => x.AsType != SanadType.BargashtBuyAvarez
                                && x.AsType != SanadType.BargashtSellAvarez
                                && x.AsType != SanadType.BuyAvarez
                                && x.AsType != SanadType.SellAvarez).ToList();
        }
        /// <summary>
        /// Drops both the Maliyat and the Tax members for buy and sell, plus the return Tax
        /// members, and returns a new list.
        /// </summary>
        private List<ClsSanadDetTemp> RemoveTax(List<ClsSanadDetTemp> list)
        {
            return list.Where(x => x.AsType != SanadType.BargashtBuyTax
                                && x.AsType != SanadType.BargashtSellTax
                                && x.AsType != SanadType.BuyMaliyat
                                && x.AsType != SanadType.SellMaliyat
                                && x.AsType != SanadType.BuyTax
                                && x.AsType != SanadType.SellTax).ToList();
        }
        /// <summary>
        /// Returns a new list without any buy, sell or return Keraye entries.
        /// </summary>
        private List<ClsSanadDetTemp> RemoveKeraye(List<ClsSanadDetTemp> list)
        {
            return list.Where(x => x.AsType != SanadType.BargashtBuyKeraye
                                && x.AsType != SanadType.BargashtSellKeraye
                                && x.AsType != SanadType.BuyKeraye
                                && x.AsType != SanadType.SellKeraye).ToList();
        }
        /// <summary>
        /// Returns a new list without any buy, sell or return Discount entries.
        /// </summary>
        private List<ClsSanadDetTemp> RemoveDiscount(List<ClsSanadDetTemp> list)
        {
            return list.Where(x => x.AsType != SanadType.BargashtBuyDiscount
                                && x.AsType != SanadType.BargashtSellDiscount
                                && x.AsType != SanadType.BuyDiscount
                                && x.AsType != SanadType.SellDiscount).ToList();
        }
        /// <summary>
        /// Two-column layout used when IsFactor is false. Position 0 is the header, and every later
        /// position shows TafsiliItems[position - 1] with nothing removed, so each detail entry
        /// gets its own row. On failure the error is logged and null is returned.
        /// </summary>
        private View GetViewOther(int position, int index)
        {
            OtherViewHolder otherViewHolder;


            try
            {
                View view = context.LayoutInflater.Inflate(Resource.Layout.RPT_SanadDet_Row_Other, null);

                otherViewHolder = new OtherViewHolder();
                otherViewHolder.Description = view.FindViewById<TextView>(Resource.Id.RPT_SanadDet_Row_TextView_Description);
                otherViewHolder.Price = view.FindViewById<TextView>(Resource.Id.RPT_SanadDet_Row_TextView_Price);

                if (GetItemAghlamType(position, index) == 0)
                {
                    //Header
                    SetOtherHeader(ref otherViewHolder);
                }
                else
                {
                    // Body
                    SetOtherBody(position, index, ref otherViewHolder);
                }

                return view;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return null;
            }
        }
        /// <summary>
        /// Fixed titles for the description and amount columns.
        /// </summary>
        private void SetOtherHeader(ref OtherViewHolder fvh)
        {
            fvh.Description.Text = "شرح";
            fvh.Price.Text = "مبلغ";
        }
        /// <summary>
        /// Reads the unfiltered TafsiliItems, so the Count + 1 rows from GetAghlamCount cover every
        /// entry through positions 1 to Count. The amount is Debit plus Credit, formatted with N0.
        /// </summary>
        private void SetOtherBody(int position, int index, ref OtherViewHolder fvh)
        {
            fvh.Price.Text = (items[index].TafsiliItems[position - 1].Debit + items[index].TafsiliItems[position - 1].Credit).ToString("N0");
            fvh.Description.Text = items[index].TafsiliItems[position - 1].AutoDescription;
        }
        #endregion

        #region  Utility
        /// <summary>
        /// Maps a child position to its kind: 0 header, 1 a good, 2 Avarez, 3 Keraye, 4 Discount, 5
        /// Tax, or -1 for none. Goods fill positions 1 to n, where n is the count left after
        /// removing the footer types present. Footers follow in the fixed order Avarez, Keraye,
        /// Discount, Tax, skipping absent ones. For example, 3 goods with Keraye and Tax give n =
        /// 3, so position 4 is Keraye (3) and position 5 is Tax (5).
        /// </summary>
        public int GetItemAghlamType(int position, int index)
        {
            try
            {
                List<ClsSanadDetTemp> list = items[index].TafsiliItems;
                if (HasAvarez(index)) list = RemoveAvarez(list);
                if (HasDiscount(index)) list = RemoveDiscount(list);
                if (HasKeraye(index)) list = RemoveKeraye(list);
                if (HasTax(index)) list = RemoveTax(list);


                if (position == 0)
                    return 0;
                if (position > 0 && position < list.Count + 1)
                {
                    return 1;
                }
                // At n+1 the first footer present in the fixed order wins.
                if (HasAvarez(index) && position == list.Count + 1)
                {
                    return 2;
                }
                if (HasKeraye(index) && position == list.Count + 1)
                {
                    return 3;
                }
                if (HasDiscount(index) && position == list.Count + 1)
                {
                    return 4;
                }
                if (HasTax(index) && position == list.Count + 1)
                {
                    return 5;
                }

                // At n+2 the second footer depends on which earlier kinds exist: Keraye follows
                // only Avarez, Discount follows Avarez or Keraye, and otherwise Tax.
                if (HasAvarez(index) && HasKeraye(index) && position == list.Count + 2)
                {
                    return 3;
                }
                if (HasDiscount(index) && (HasAvarez(index) || HasKeraye(index)) && position == list.Count + 2)
                {
                    return 4;
                }
                if (HasTax(index) && position == list.Count + 2)
                {
                    return 5;
                }

                // Positions n+3 and n+4 hold the third and fourth footers, and Tax is last
                // whenever it is present.
                if (HasAvarez(index) && HasKeraye(index) && HasDiscount(index) && position == list.Count + 3)
                {
                    return 4;
                }
                if (HasTax(index) && position == list.Count + 3)
                {
                    return 5;
                }

                if (HasTax(index) && position == list.Count + 4)
                {
                    return 5;
                }

                // Positions past every footer, and any error, give -1.
                return -1;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return -1;
            }
        }
        /// <summary>
        /// Starts at 2 for the header and body kinds and adds one for each footer kind present. For
        /// example, a movement with Avarez and Tax gives 4.
        /// </summary>
        public int AghlamTypeCount(int index)
        {
            int count = 2;
            if (HasAvarez(index))
            {
                count++;
            }
            if (HasDiscount(index))
            {
                count++;

            }
            if (HasKeraye(index))
            {
                count++;

            }
            if (HasTax(index))
            {
                count++;

            }
            return count;
        }
        /// <summary>
        /// True only when exactly one Avarez entry exists, because GetAvarez returns null both for
        /// none and for several. The Has methods therefore decide which footer rows appear and
        /// which entries the body rows skip.
        /// </summary>
        public bool HasAvarez(int index)
        {
            
            if (GetAvarez(index) != null)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// True only when GetTax finds exactly one matching entry.
        /// </summary>
        public bool HasTax(int index)
        {
            if (GetTax(index) != null)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// True only when GetKeraye finds exactly one matching entry.
        /// </summary>
        public bool HasKeraye(int index)
        {
            if (GetKeraye(index) != null)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// True only when GetDiscount finds exactly one matching entry.
        /// </summary>
        public bool HasDiscount(int index)
        {
            if (GetDiscount(index) != null)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Returns the single entry of any Avarez type in the row's TafsiliItems, or null when
        /// there are none or more than one. The list is scanned twice, once to count and once to
        /// fetch.
        /// </summary>
        private ClsSanadDetTemp GetAvarez(int index)
        {
            if (items[index].TafsiliItems.Where(
                    x => (x.AsType == SanadType.SellAvarez
                    || x.AsType == SanadType.BuyAvarez
                    || x.AsType == SanadType.BargashtBuyAvarez
                    || x.AsType == SanadType.BargashtSellAvarez)).Count() == 1)
            {

                return items[index].TafsiliItems.Where(
                    x => (x.AsType == SanadType.SellAvarez
                    || x.AsType == SanadType.BuyAvarez
                    || x.AsType == SanadType.BargashtBuyAvarez
                    || x.AsType == SanadType.BargashtSellAvarez)).ToList()[0];
            }

            return null;
        }
        /// <summary>
        /// Returns the single Keraye entry of any buy, sell or return type, or null for none or
        /// several.
        /// </summary>
        private ClsSanadDetTemp GetKeraye(int index)
        {
            if (items[index].TafsiliItems.Where(
                    x => (x.AsType == SanadType.SellKeraye
                    || x.AsType == SanadType.BuyKeraye
                    || x.AsType == SanadType.BargashtBuyKeraye
                    || x.AsType == SanadType.BargashtSellKeraye)).Count() == 1)
            {

                return items[index].TafsiliItems.Where(
                    x => (x.AsType == SanadType.SellKeraye
                    || x.AsType == SanadType.BuyKeraye
                    || x.AsType == SanadType.BargashtBuyKeraye
                    || x.AsType == SanadType.BargashtSellKeraye)).ToList()[0];
            }

            return null;
        }
        /// <summary>
        /// Returns the single tax entry, or null for none or several, as the other getters do.
        /// </summary>
        private ClsSanadDetTemp GetTax(int index)
        {
            // Tax is matched by the Maliyat members for sell and buy but by the Tax members for
            // returns; RemoveTax filters both sets of types, as the row numbering relies on.
            if (items[index].TafsiliItems.Where(
                    x => (x.AsType == SanadType.SellMaliyat
                    || x.AsType == SanadType.BuyMaliyat
                    || x.AsType == SanadType.BargashtBuyTax
                    || x.AsType == SanadType.BargashtSellTax)).Count() == 1)
            {

                return items[index].TafsiliItems.Where(
                    x => (x.AsType == SanadType.SellMaliyat
                    || x.AsType == SanadType.BuyMaliyat
                    || x.AsType == SanadType.BargashtBuyTax
                    || x.AsType == SanadType.BargashtSellTax)).ToList()[0];
            }

            return null;
        }
        /// <summary>
        /// Returns the single Discount entry of any buy, sell or return type, or null for none or
        /// several.
        /// </summary>
        private ClsSanadDetTemp GetDiscount(int index)
        {
            if (items[index].TafsiliItems.Where(
                    x => (x.AsType == SanadType.SellDiscount
                    || x.AsType == SanadType.BuyDiscount
                    || x.AsType == SanadType.BargashtSellDiscount
                    || x.AsType == SanadType.BargashtBuyDiscount)).Count() == 1)
            {

                return items[index].TafsiliItems.Where(
                    x => (x.AsType == SanadType.SellDiscount
                    || x.AsType == SanadType.BuyDiscount
                    || x.AsType == SanadType.BargashtSellDiscount
                    || x.AsType == SanadType.BargashtBuyDiscount)).ToList()[0];
            }

            return null;
        }

        #endregion


        /// <summary>
        /// Totals the current items. Debits are summed as negatives and shown as an absolute value,
        /// credits are summed as they are, and rows are counted; for example, debits of 100 and 250
        /// show 350. It then resets IsTafsili to one false flag per row, collapsing every row,
        /// which GetView needs because it indexes IsTafsili by position. Errors are logged.
        /// </summary>
        private void RefreshSums()
        {
            try
            {
                decimal debitSum, creditSum;
                debitSum = 0;
                creditSum = 0;

                int recordsCount = 0;
                foreach (ClsGardeshHesab item in items)
                {
                    recordsCount += (1);
                    debitSum += -(item.Debit);
                    creditSum += item.Credit;

                }

                context.FindViewById<TextView>(Resource.Id.RPT_SanadDet_Summery_Debit_TextView_Price).Text = Math.Abs(debitSum).ToString("N0");
                context.FindViewById<TextView>(Resource.Id.RPT_SanadDet_Summery_Credit_TextView_Price).Text = Math.Abs(creditSum).ToString("N0");
                context.FindViewById<TextView>(Resource.Id.RPT_SanadDet_Summery_Count_TextView_Sum).Text = recordsCount.ToString("N0");

                IsTafsili = new List<bool>();
                for (int i = 0; i < items.Count; i++)
                {
                    IsTafsili.Add(false);
                }
                
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// View Holder
        /// </summary>
        class SanadDetViewHolder : Java.Lang.Object
        {
            public TextView Type { get; set; }
            public ImageView TypeImage { get; set; }
            public TextView Date { get; set; }
            public TextView Price { get; set; }
            public TextView PriceRyal { get; set; }
            public TextView Remaining { get; set; }
            public TextView RemainingRyal { get; set; }
            /// <summary>
            /// Container that receives the expanded child rows.
            /// </summary>
            public LinearLayout Aghlam { get; set; }
            public TextView Description { get; set; }
            /// <summary>
            /// Position this view was last bound to; GetView updates it on every bind, and the
            /// click handler reads it to find the row.
            /// </summary>
            public int Index { get; set; }
        }
        /// <summary>
        /// Holds the four columns of one goods or footer child row; a new holder is made for each
        /// inflated child and is not stored in a Tag.
        /// </summary>
        class FactorViewHolder : Java.Lang.Object
        {
            public TextView Name { get; set; }
            public TextView Count { get; set; }
            public TextView UnitPrice { get; set; }
            public TextView Sum { get; set; }
        }
        /// <summary>
        /// Holds the two columns of one child row when IsFactor is false.
        /// </summary>
        class OtherViewHolder : Java.Lang.Object
        {
            public TextView Description { get; set; }
            public TextView Price { get; set; }
        }


        /// <summary>
        /// Filter
        /// </summary>
        class GardeshFilter : Filter
        {
            /// <summary>
            /// Separate list of the rows to search, built at construction.
            /// </summary>
            private List<ClsGardeshHesab> list;
            /// <summary>
            /// Adapter whose items, notification and sums PublishResults updates.
            /// </summary>
            private RPT_SanadDet_Adapter adapter;
            private Sort sort;

            /// <summary>
            /// Takes the rows to search, the adapter to update and the sort to reapply to the
            /// matches.
            /// </summary>
            public GardeshFilter(IEnumerable<ClsGardeshHesab> list, RPT_SanadDet_Adapter adapter, Sort sort)
                : base()
            {
                this.list = list.ToList() ?? throw new ArgumentNullException("list");
                this.adapter = adapter ?? throw new ArgumentNullException("adapter");
                this.sort = sort;
            }

            /// <summary>
            /// Keeps the rows whose AutoDescriptionShort contains the constraint as returned by
            /// FixString, using string.Contains, and wraps them as Java objects so they can be
            /// carried in FilterResults. No match gives Count 0 and null Values, which
            /// PublishResults turns into an empty list. An error, such as a null constraint, is
            /// logged and the result built so far is returned.
            /// </summary>
            protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
            {
                FilterResults result = new FilterResults();
                try
                {
                    var tempConstraint = constraint.ToString().FixString();

                    var results = list.Where(e => e.AutoDescriptionShort.Contains(tempConstraint)).ToList();

                    if (results.Count == 0)
                    {
                        result.Count = 0;
                        result.Values = null;
                    }
                    else
                    {
                        result.Count = results.Count;
                        result.Values = Java.Lang.Object.FromArray(results.Select(x => x.ToJavaObject()).ToArray());
                    }

                    constraint.Dispose();
                    return result;

                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return result;
                }
            }
            /// <summary>
            /// Unwraps the Java objects back into ClsGardeshHesab, reapplies the sort and replaces
            /// adapter.items. It then notifies the list and calls RefreshSums, which totals only
            /// the matches and collapses every row. The using block disposes the Java values once
            /// they have been converted.
            /// </summary>
            protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
            {
                try
                {
                    using (var values = results.Values)
                        if (values == null)
                        {
                            adapter.items = new List<ClsGardeshHesab>();
                        }
                        else
                        {
                            var temp = values.ToArray<Java.Lang.Object>().Select(x => x.ToNetObject<ClsGardeshHesab>());
                            // Results are sorted again because the filter thread hands them back
                            // without the adapter's sort applied. With any other Sort value, the
                            // matches keep their order.
                            if (sort == Sort.Date)
                            {
                                adapter.items = temp.OrderBy(x => x.Date).ToList();
                            }
                            else
                            {
                                if (sort == Sort.DateDescending)
                                {
                                    adapter.items = temp.OrderByDescending(x => x.Date).ToList();
                                }
                                else
                                {
                                    adapter.items = temp.ToList();
                                }
                            }
                        }

                    adapter.NotifyDataSetChanged();
                    // Resizes IsTafsili to the new row count, which GetView indexes by position.
                    adapter.RefreshSums();
                    constraint.Dispose();
                    results.Dispose();
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                }
            }
        }
    }
}
