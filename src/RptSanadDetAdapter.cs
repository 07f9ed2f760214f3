/*
 * Shows a list of account-turnover entries (ClsGardeshHesab) in a RecyclerView. Each row shows the
 * date, a signed amount, the remaining balance and a panel of detail lines (TafsiliItems) that
 * opens and closes. The constructor sorts the entries by date as Sort asks and stores the list as
 * both items and originalItems. It then calls RefreshSums, which writes totals and a count into
 * the activity's header views and resets IsTafsili to all false. Tapping a row flips its IsTafsili
 * flag and builds or clears the panel, and OnBindViewHolder rebuilds the panel from that flag. The
 * nested GardeshFilter searches the stored list by text, swaps adapter.items and calls RefreshSums
 * again, so after every search each row starts collapsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Firebase.Crash;
using Java.Lang;
using IXRIVAN.Enum;
using IXRIVAN.Fragments;
using IXRIVAN.DAL;
using ArgumentException = System.ArgumentException;
using ArgumentNullException = System.ArgumentNullException;
using Exception = System.Exception;
using ICharSequence = Java.Lang.ICharSequence;
using Math = System.Math;
using Object = Java.Lang.Object;
using String = System.String;

namespace IXRIVAN
{
    /// <summary>
    /// Every position-based helper below takes an index into items and reads that entry's
    /// TafsiliItems. Row positions and panel positions are two separate counters, passed as index
    /// and position.
    /// </summary>
    internal class RptSanadDetAdapter : RecyclerView.Adapter, IFilterable
    {
        /// <summary>
        /// Holds the views of one list row. Index is written on each bind and read by the click
        /// handlers to find the entry, because those handlers are attached once per view in
        /// OnCreateViewHolder and not per bind.
        /// </summary>
        private class SanadDetViewHolder : RecyclerView.ViewHolder
        {
            public TextView Type { get; set; }
            public ImageView TypeImage { get; set; }
            public TextView Date { get; set; }
            public TextView Price { get; set; }
            public TextView PriceRyal { get; set; }
            public TextView Remaining { get; set; }
            public TextView RemainingRyal { get; set; }
            public LinearLayout Aghlam { get; set; }
            public TextView Description { get; set; }
            /// <summary>
            /// Position in the current items list at the last bind. After a filter replaces items,
            /// it points into the new list only once the row is rebound.
            /// </summary>
            public int Index { get; set; }

            public SanadDetViewHolder(View itemView) : base(itemView)
            {
                Price = itemView.FindViewById<TextView>(Resource.Id.priceTv); PriceRyal = itemView.FindViewById<TextView>(Resource.Id.priceRyal);
                Remaining = itemView.FindViewById<TextView>(Resource.Id.remaining); RemainingRyal = itemView.FindViewById<TextView>(Resource.Id.remainingRyal);
                Date = itemView.FindViewById<TextView>(Resource.Id.date);
                Type = itemView.FindViewById<TextView>(Resource.Id.type); TypeImage = itemView.FindViewById<ImageView>(Resource.Id.typeImage);
                Aghlam = itemView.FindViewById<LinearLayout>(Resource.Id.aghlamLayout);
                Description = itemView.FindViewById<TextView>(Resource.Id.descriptionTv);
            }
        }

        /// <summary>
        /// A fresh instance is built for each panel row and only gathers the four TextViews for the
        /// SetFactor helpers. It is not stored on the view.
        /// </summary>
        private class FactorViewHolder : Object
        {
            public TextView Name { get; set; }
            public TextView Count { get; set; }
            public TextView UnitPrice { get; set; }
            public TextView Sum { get; set; }
        }

        /// <summary>
        /// Two-column counterpart of FactorViewHolder, used for panels of entries whose IsFactor is
        /// false.
        /// </summary>
        private class OtherViewHolder : Object
        {
            public TextView Description { get; set; }
            public TextView Price { get; set; }
        }

        private AppCompatActivity context;

        /// <summary>
        /// Created on first access to Filter and reused afterwards. It keeps its own copy of
        /// originalItems as it stood at that moment.
        /// </summary>
        private GardeshFilter filter;

        /// <summary>
        /// One open/closed flag per position in items. RefreshSums rebuilds it with items.Count
        /// false values, so its length follows items after the constructor and after each filter
        /// result.
        /// </summary>
        private List<bool> IsTafsili;

        /// <summary>
        /// Replaced by GardeshFilter.PublishResults with a new list of matches. originalItems keeps
        /// the list that the constructor sorted.
        /// </summary>
        public List<ClsGardeshHesab> items;
        private List<ClsGardeshHesab> originalItems;

        private Sort sort;

        private RecyclerView recycler;
        /// <summary>
        /// hId and hType are not read by this adapter. They are only passed unchanged to the print
        /// dialog on long click.
        /// </summary>
        private int hId;
        private HesabTypes hType;

        /// <summary>
        /// A null list becomes an empty one, so ItemCount and RefreshSums see zero entries. Any
        /// sort other than Date or DateDescending keeps the caller's order. OrderBy is stable, so
        /// entries with equal dates keep their relative order.
        /// </summary>
        public RptSanadDetAdapter(AppCompatActivity context, List<ClsGardeshHesab> items, Sort sort, RecyclerView recycler, int hId, HesabTypes hType)
        {
            try
            {
                if (items == null)
                {
                    items = new List<ClsGardeshHesab>();
                }
                this.context = context;
                this.recycler = recycler;
                if (sort == Sort.Date)
                {
                    items = items.OrderBy(x => x.Date).ToList();
                }
                else if (sort == Sort.DateDescending)
                {
                    items = items.OrderByDescending(x => x.Date).ToList();
                }

                // Both fields point at the same list. Filtering assigns new lists to items, so
                // originalItems is not changed by a search.
                originalItems = this.items = items;
                this.sort = sort;
                this.hId = hId;
                this.hType = hType;

                // These header views are looked up in the activity, so its layout must contain
                // them. An exception here is logged, and the steps after it, including
                // RefreshSums, are skipped.
                context.FindViewById<TextView>(Resource.Id.totalDebitTv).SetBackgroundColor(Android.Graphics.Color.DarkRed);
                context.FindViewById<TextView>(Resource.Id.totalCreditTv).SetBackgroundColor(Android.Graphics.Color.DarkGreen);

                // Must run after items is assigned, because it sums items and sizes IsTafsili to
                // match.
                RefreshSums();
            }
            catch (Exception ex)
            {
                // Exceptions here and in the other members are logged locally and reported through
                // FirebaseCrash, then swallowed rather than rethrown.
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// An out-of-range position gives a new empty ClsGardeshHesab instead of throwing.
        /// </summary>
        public ClsGardeshHesab this[int position]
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
                    FirebaseCrash.Report(ex);
                    return new ClsGardeshHesab();
                }
            }
        }

        /// <summary>
        /// The first access builds a GardeshFilter over originalItems, and later accesses return
        /// that same instance. If building it throws, a filter over an empty list is returned, and
        /// it matches nothing.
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
                    FirebaseCrash.Report(ex);
                    return new GardeshFilter(new List<ClsGardeshHesab>(), this, sort);
                }
            }
        }

        /// <summary>
        /// Counts the kinds of panel row for one entry. The base is 2 (header and item line), plus
        /// one for each footer kind that is present. Example: an entry with exactly one avarez and
        /// one tax line gives 2 + 1 + 1 = 4.
        /// </summary>
        public int AghlamTypeCount(int index)
        {
            var result = 2;//factor header + other

            if (HasAvarez(index))
            {
                result += 1;
            }

            if (HasDiscount(index))
            {
                result += 1;
            }

            if (HasKeraye(index))
            {
                result += 1;
              
            }

            if (HasTax(index))
            {
                result += 1;
            }
            

            return result;
        }

        /// <summary>
        /// Panel rows are every TafsiliItems entry plus the header. For a factor, a single avarez,
        /// keraye, discount or tax entry takes a footer slot instead of an item line. Example: 5
        /// entries including one tax gives 6 rows: header, 4 item lines and 1 tax footer. On error
        /// it returns 0, so no panel rows are added.
        /// </summary>
        private int GetAghlamCount(int index)
        {
            try
            {
                return items[index].TafsiliItems.Count + 1;//1 for factor-header and the rest for number of factor items
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
                return 0;
            }
        }

        /// <summary>
        /// Returns the avarez entry only when exactly one exists. With zero, two or more it returns
        /// null, so HasAvarez is false and such entries stay among the item lines. The matching
        /// query runs twice, once to count and once to fetch.
        /// </summary>
        private ClsSanadDetTemp GetAvarez(int index)
        {
            var count = items[index].TafsiliItems
                .Where(
                    x =>
                        x.AsType == SanadType.SellAvarez || x.AsType == SanadType.BuyAvarez ||
                        x.AsType == SanadType.BargashtBuyAvarez || x.AsType == SanadType.BargashtSellAvarez).Count();
            if (count == 1)
            {
                return items[index].TafsiliItems.Where(
                    x =>
                        x.AsType == SanadType.SellAvarez || x.AsType == SanadType.BuyAvarez ||
                        x.AsType == SanadType.BargashtBuyAvarez || x.AsType == SanadType.BargashtSellAvarez)
                    .ToList()[0];
            }
            else
            {
                return null;
            }
        }

        private ClsSanadDetTemp GetDiscount(int index)
        {
            var count = items[index].TafsiliItems.Where(
                x =>
                    x.AsType == SanadType.SellDiscount || x.AsType == SanadType.BuyDiscount ||
                    x.AsType == SanadType.BargashtSellDiscount || x.AsType == SanadType.BargashtBuyDiscount).Count();
            if (count == 1)
            {
                return items[index].TafsiliItems.Where(
                    x =>
                        x.AsType == SanadType.SellDiscount || x.AsType == SanadType.BuyDiscount ||
                        x.AsType == SanadType.BargashtSellDiscount || x.AsType == SanadType.BargashtBuyDiscount)
                    .ToList()[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns 0 for the header, 1 for an item line, and 2, 3, 4 or 5 for the avarez, keraye,
        /// discount or tax footer, or -1. Footers follow the item lines in that fixed order, and
        /// each kind present takes the next slot. Example with 3 item lines plus discount and tax:
        /// position 4 gives 4, position 5 gives 5, and position 6 gives -1. Each Has call scans
        /// TafsiliItems again.
        /// </summary>
        public int GetItemAghlamType(int position, int index)
        {
            try
            {
                var list = items[index].TafsiliItems;
                // The plain item count is the list less the kinds that get a footer (one item of
                // the kind), so positions 1..list.Count are item lines, as SetFactorBody lists them.
                if (HasAvarez(index)) list = RemoveAvarez(list);
                if (HasDiscount(index)) list = RemoveDiscount(list);
                if (HasKeraye(index)) list = RemoveKeraye(list);
                if (HasTax(index)) list = RemoveTax(list);
                if (position == 0)//factor-header
                {
                    return 0;
                }
                else if (position > 0 && position < list.Count + 1)
                {
                    return 1;
                }
                else if (HasAvarez(index) && (position == list.Count + 1))
                {
                    return 2;
                }
                else if (HasKeraye(index) && (position == list.Count + 1))
                {
                    return 3;
                }
                else if (HasDiscount(index) && (position == list.Count + 1))
                {
                    return 4;
                }
                else if (HasTax(index) && (position == list.Count + 1))
                {
                    return 5;
                }
                    else if (HasAvarez(index) && HasKeraye(index) && (position == list.Count + 2))
                    {
                        return 3;
                    }
                        else if (HasDiscount(index) && (HasAvarez(index) || HasKeraye(index)) && (position == list.Count + 2))
                        {
                            return 4;
                        }
                            else if (HasTax(index) && (position == list.Count + 2))
                            {
                                return 5;
                            }
                else if (HasAvarez(index) && HasKeraye(index) && HasDiscount(index) && (position == list.Count + 3))
                {
                    return 4;
                }
                else if (HasTax(index) && (position == list.Count + 3))
                {
                    return 5;
                }
                    else if (HasTax(index) && (position == list.Count + 4))
                    {
                        return 5;
                    }

                return -1;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
                return -1;
            }
        }

        /// <summary>
        /// Uses the entry's AsId as the row id, and 0 when the position is out of range.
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
                FirebaseCrash.Report(ex);
                return 0;
            }
        }

        /// <summary>
        /// Fills one row from items and rebuilds its panel from IsTafsili, since the holder may be
        /// a recycled view that last showed another entry.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as SanadDetViewHolder;
            try
            {
                var row = items[position];

                vh.Index = position;
                vh.Date.Text = row.DateSh;
                // Shows Credit minus Debit with N0 grouping, so a row with more debit than credit
                // shows a negative amount.
                vh.Price.Text = (row.Credit - row.Debit).ToString("N0");
                vh.Type.Text = row.AutoDescriptionShort;
                vh.Index = position;

                // Debit colours are used only when Debit is larger than Credit and above zero.
                // Credit colours follow the mirror rule. Any other row only has its text colour
                // set.
                if (row.Debit > row.Credit && row.Debit > 0)
                {
                    vh.Price.SetTextColor(Color.ParseColor("#ca2424"));
                    vh.TypeImage.SetImageResource(Resource.Drawable.debit);
                    vh.TypeImage.SetColorFilter(Color.Argb(255, 255, 0, 0));
                    vh.PriceRyal.SetBackgroundResource(Resource.Drawable.ryal_red);
                }
                else if (row.Credit > row.Debit && row.Credit > 0)
                {
                    vh.Price.SetTextColor(Color.ParseColor("#29aa1c"));
                    vh.TypeImage.SetImageResource(Resource.Drawable.credit);
                    vh.TypeImage.SetColorFilter(Color.Argb(255, 0, 255, 0));
                    vh.PriceRyal.SetBackgroundResource(Resource.Drawable.ryal_green);
                }
                else
                {
                    vh.Price.SetTextColor(Color.ParseColor("#000000"));
                }

                // A positive remainder uses the credit colours and a negative one the debit
                // colours. Both show the absolute value, so the sign is carried only by the
                // colour.
                if (row.Rem > 0)
                {
                    vh.Remaining.SetTextColor(Color.ParseColor("#29aa1c"));
                    vh.Remaining.Text = Math.Abs(row.Rem).ToString("N0");
                    vh.RemainingRyal.SetBackgroundResource(Resource.Drawable.ryal_green);
                    vh.RemainingRyal.Visibility = ViewStates.Visible;
                }
                else if (row.Rem < 0)
                {
                    vh.Remaining.SetTextColor(Color.ParseColor("#ca2424"));
                    vh.Remaining.Text = Math.Abs(row.Rem).ToString("N0");
                    vh.RemainingRyal.SetBackgroundResource(Resource.Drawable.ryal_red);
                    vh.RemainingRyal.Visibility = ViewStates.Visible;
                }
                else
                {
                    // A zero remainder shows a fixed label. The currency view is made Invisible,
                    // not Gone, so the row keeps its layout.
                    vh.Remaining.Text = "تسویه";
                    vh.Remaining.SetTextColor(Color.ParseColor("#000000"));
                    vh.RemainingRyal.Visibility = ViewStates.Invisible;
                }

                // Cleared first so that panel rows left from the entry this view showed before do
                // not remain.
                vh.Aghlam.RemoveAllViews();
                if (IsTafsili[position])
                {
                    // vh.Index was just set to position, so this is the panel row count of the
                    // entry being bound.
                    var count = GetAghlamCount(vh.Index);
                    var sanad = items[position];
                    for (var i = 0;
                    i < count;
                    i++)
                    {

                        // IsFactor chooses four-column factor rows with footers, or two-column
                        // rows that list every detail entry.
                        if (sanad.IsFactor)
                        {
                            vh.Aghlam.AddView(GetViewFactor(i, vh.Index));
                            vh.Aghlam.Visibility = ViewStates.Visible;
                            vh.Aghlam.Invalidate();
                        }
                        else
                        {
                            vh.Aghlam.AddView(GetViewOther(i, vh.Index));
                            vh.Aghlam.Visibility = ViewStates.Visible;
                            vh.Aghlam.Invalidate();
                        }
                    }
                }
                else
                {
                    vh.Aghlam.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Click handlers are attached once per created view. They later find their row through
        /// GetChildViewHolder and the holder's Index. Inflating with attachToRoot false gives the
        /// row the parent's layout params without adding it to the parent.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var row = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.rpt_sanad_det_row, parent, false);
            row.Click += TafsiliClick;
            row.LongClick += View_LongClick;
            return new SanadDetViewHolder(row);
        }

        /// <summary>
        /// Opens the print dialog for the entry at the holder's Index under the fragment tag
        /// "printVerification", passing hId and hType along.
        /// </summary>
        private void View_LongClick(object sender, View.LongClickEventArgs e)
        {
            var vh = recycler.GetChildViewHolder((View)sender) as SanadDetViewHolder;
            PrintVerificationDialogFragment f = PrintVerificationDialogFragment.NewInstance(items[vh.Index], hId, hType);
            f.Show(context.SupportFragmentManager, "printVerification");
        }

        /// <summary>
        /// The count of the current items, which after a search are only the matches.
        /// </summary>
        public override int ItemCount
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
                    FirebaseCrash.Report(ex);
                    return 0;
                }
            }
        }

        /// <summary>
        /// Same exactly-one rule as GetAvarez, applied to the four keraye types.
        /// </summary>
        private ClsSanadDetTemp GetKeraye(int index)
        {
            var count = items[index].TafsiliItems
                .Where(
                    x =>
                        x.AsType == SanadType.SellKeraye || x.AsType == SanadType.BuyKeraye ||
                        x.AsType == SanadType.BargashtBuyKeraye || x.AsType == SanadType.BargashtSellKeraye).Count();
            if (count == 1)
            {
                return items[index].TafsiliItems.Where(
                    x =>
                        x.AsType == SanadType.SellKeraye || x.AsType == SanadType.BuyKeraye ||
                        x.AsType == SanadType.BargashtBuyKeraye || x.AsType == SanadType.BargashtSellKeraye)
                    .ToList()[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The match set is SellMaliyat, BuyMaliyat, BargashtBuyTax and BargashtSellTax. BuyTax and
        /// SellTax entries do not count toward HasTax.
        /// </summary>
        private ClsSanadDetTemp GetTax(int index)
        {
            var count = items[index].TafsiliItems
                .Where(
                    x =>
                        x.AsType == SanadType.SellMaliyat || x.AsType == SanadType.BuyMaliyat ||
                        x.AsType == SanadType.BargashtBuyTax || x.AsType == SanadType.BargashtSellTax).Count();
            if (count == 1)
            {
                return items[index].TafsiliItems.Where(
                    x =>
                        x.AsType == SanadType.SellMaliyat || x.AsType == SanadType.BuyMaliyat ||
                        x.AsType == SanadType.BargashtBuyTax || x.AsType == SanadType.BargashtSellTax)
                    .ToList()[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Inflates a new row on every call, so panel rows are not recycled. Type 0 becomes the
        /// header and type 1 an item line. Every other value, 2 to 5 and also -1, goes to
        /// SetFactorFooter, which blanks the name and sum for -1. On error it returns null.
        /// </summary>
        private View GetViewFactor(int position, int index)
        {
            try
            {
                var myViewHolder = new FactorViewHolder();
                // With a null root, layout params from the row XML's root are not applied. The
                // LinearLayout gives the row its defaults when it is added.
                var view = context.LayoutInflater.Inflate(
                    Resource.Layout.sfiFactorAghlamRow, null);
                myViewHolder.Count = view.FindViewById<TextView>(Resource.Id.sfiFactorAghlamTxtCount);
                myViewHolder.Name = view.FindViewById<TextView>(Resource.Id.sfiFactorAghlamTxtName);
                myViewHolder.Sum = view.FindViewById<TextView>(Resource.Id.sfiFactorAghlamTxtSum);
                myViewHolder.UnitPrice = view.FindViewById<TextView>(Resource.Id.sfiFactorAghlamTxtUP);

                if (GetItemAghlamType(position, index) == 0)//factor header
                {
                    SetFactorHeader(ref myViewHolder);
                }
                else if (GetItemAghlamType(position, index) == 1)
                {
                    SetFactorBody(position, index, ref myViewHolder);
                }
                else
                {
                    SetFactorFooter(position, index, ref myViewHolder);
                }
                return view;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
                return null;
            }
        }

        /// <summary>
        /// Only position 0 is a header. Every later position goes to SetOtherBody, which shows
        /// TafsiliItems[position - 1], so non-factor panels list every entry of every type.
        /// </summary>
        private View GetViewOther(int position, int index)
        {
            try
            {
                var myViewHolder = new OtherViewHolder();
                var view = context.LayoutInflater.Inflate(
                    Resource.Layout.sfiOtherAghlamRow, null);

                myViewHolder.Description = view.FindViewById<TextView>(Resource.Id.sfiOtherAghlamTxtDescription);
                myViewHolder.Price = view.FindViewById<TextView>(Resource.Id.sfiOtherAghlamTxtPrice);

                if (GetItemAghlamType(position, index) == 0)
                {
                    SetOtherHeader(ref myViewHolder);
                }
                else
                {
                    SetOtherBody(position, index, ref myViewHolder);
                }
                return view;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
                return null;
            }
        }

        /// <summary>
        /// True only when exactly one avarez entry exists. HasDiscount, HasKeraye and HasTax below
        /// follow the same rule for their kinds.
        /// </summary>
        public bool HasAvarez(int index)
        {
            if (GetAvarez(index) != null)
            {
                return true;
            }
            return false;
        }

        public bool HasDiscount(int index)
        {
            if (GetDiscount(index) != null)
            {
                return true;
            }
            return false;
        }

        public bool HasKeraye(int index)
        {
            if (GetKeraye(index) != null)
            {
                return true;
            }
            return false;
        }

        public bool HasTax(int index)
        {
            if (GetTax(index) != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sums the current items into the header views, then rebuilds IsTafsili so every row is
        /// collapsed.
        /// </summary>
        private void RefreshSums()
        {
            try
            {
                var sumD = new decimal(0);
                var sumC = new decimal(0);
                var c = 0;
                foreach (var item in items)
                {
                    c++;
                    // Debits are added negated and shown through Math.Abs. Example: debits 100 and
                    // 250 give sumD = -350, displayed as 350.
                    sumD = sumD + -item.Debit;
                    sumC = sumC + item.Credit;
                }

                {
                    context.FindViewById<TextView>(Resource.Id.totalDebitTv).Text = Math.Abs(sumD).ToString("N0");
                    context.FindViewById<TextView>(Resource.Id.totalCreditTv).Text = Math.Abs(sumC).ToString("N0");
                    // c ends equal to items.Count, so after a search the header shows the number
                    // of matches.
                    context.FindViewById<TextView>(Resource.Id.rptSanadHeaderCount).Text = c.ToString("N0");
                }
                // Sized to items.Count so that IsTafsili[position] in OnBindViewHolder and
                // TafsiliClick stays in range for the list now in items.
                IsTafsili = new List<bool>();
                for (var i = 0; i < items.Count; i++)
                {
                    IsTafsili.Add(false);
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Returns a new list without the four avarez types. TafsiliItems itself is not changed.
        /// The other Remove methods work the same way.
        /// </summary>
        private List<ClsSanadDetTemp> RemoveAvarez(List<ClsSanadDetTemp> list)
        {
            return list.Where(x => x.AsType != SanadType.BargashtBuyAvarez
                                   && x.AsType != SanadType.BargashtSellAvarez
                                   && x.AsType != SanadType.BuyAvarez
                                   && x.AsType != SanadType.SellAvarez).ToList();
        }

        private List<ClsSanadDetTemp> RemoveDiscount(List<ClsSanadDetTemp> list)
        {
            return list.Where(x => x.AsType != SanadType.BargashtBuyDiscount
                                   && x.AsType != SanadType.BargashtSellDiscount
                                   && x.AsType != SanadType.BuyDiscount
                                   && x.AsType != SanadType.SellDiscount).ToList();
        }

        private List<ClsSanadDetTemp> RemoveKeraye(List<ClsSanadDetTemp> list)
        {
            return list.Where(x => x.AsType != SanadType.BargashtBuyKeraye
                                   && x.AsType != SanadType.BargashtSellKeraye
                                   && x.AsType != SanadType.BuyKeraye
                                   && x.AsType != SanadType.SellKeraye).ToList();
        }

        private List<ClsSanadDetTemp> RemoveTax(List<ClsSanadDetTemp> list)
        {
            // Filters the Tax and BuyTax/SellTax types together with
            // SellMaliyat/BuyMaliyat, which GetTax matches. Both sets of names are kept as they stand.
            return list.Where(x => x.AsType != SanadType.BargashtBuyTax
                                   && x.AsType != SanadType.BargashtSellTax
                                   && x.AsType != SanadType.BuyMaliyat
                                   && x.AsType != SanadType.SellMaliyat
                                   && x.AsType != SanadType.BuyTax
                                   && x.AsType != SanadType.SellTax).ToList();
        }

        /// <summary>
        /// Rebuilds the item-line list the same way GetItemAghlamType does, so panel position p
        /// maps to list[p - 1]. Position 0 is the header.
        /// </summary>
        private void SetFactorBody(int position, int index, ref FactorViewHolder fvh)
        {
            try
            {
                var count = 1;
                var list = items[index].TafsiliItems;
                if (HasAvarez(index))
                {
                    list = RemoveAvarez(list);
                    count += 1;
                }
                if (HasDiscount(index))
                {
                    list = RemoveDiscount(list);
                    count += 1;
                }
                if (HasKeraye(index))
                {
                    list = RemoveKeraye(list);
                    count += 1;
                }
                if (HasTax(index))
                {
                    list = RemoveTax(list);
                    count += 1;
                }
                fvh.Name.Text = list[position - 1].FactorDescription;
                fvh.Count.Text = list[position - 1].Qt.ToString();
                fvh.UnitPrice.Text = list[position - 1].Price.ToString("N0");
                // Sum adds Credit and Debit of the line. Example: Credit 0 and Debit 1200 show as
                // 1,200 under a culture that groups with commas.
                fvh.Sum.Text = (list[position - 1].Credit + list[position - 1].Debit).ToString("N0");
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Fills a footer row with a fixed label for its kind and that entry's amount. The count
        /// and unit price columns are left blank.
        /// </summary>
        private void SetFactorFooter(int position, int index, ref FactorViewHolder fvh)
        {
            try
            {
                var scale = Resources.System.DisplayMetrics.Density;
                // Converts a 10dp top padding to pixels, and the added 0.5 rounds to the nearest
                // pixel. Density 2.0 gives (int)20.5 = 20, and density 1.5 gives (int)15.5 = 15.
                var paddingTop = (int)(10f * scale + 0.5f);

                fvh.Name.SetPadding(fvh.Name.PaddingLeft, paddingTop, fvh.Name.PaddingRight, fvh.Name.PaddingBottom);
                fvh.Sum.SetPadding(fvh.Sum.PaddingLeft, paddingTop, fvh.Sum.PaddingRight, fvh.Sum.PaddingBottom);
                fvh.Count.SetPadding(fvh.Count.PaddingLeft, paddingTop, fvh.Count.PaddingRight, fvh.Count.PaddingBottom);
                fvh.UnitPrice.SetPadding(fvh.UnitPrice.PaddingLeft, paddingTop, fvh.UnitPrice.PaddingRight, fvh.UnitPrice.PaddingBottom);

                if (GetItemAghlamType(position, index) == 2)//avarez
                {
                    fvh.Name.Text = "عوارض";
                    // Footer sums use plain ToString with no N0, so they show no group separators,
                    // unlike the item lines.
                    fvh.Sum.Text = (GetAvarez(index).Credit + GetAvarez(index).Debit).ToString();
                }
                if (GetItemAghlamType(position, index) == 3)//keraye
                {
                    fvh.Name.Text = "کرایه";
                    fvh.Sum.Text = (GetKeraye(index).Credit + GetKeraye(index).Debit).ToString();
                }
                if (GetItemAghlamType(position, index) == 4) //discount
                {
                    fvh.Name.Text = "تخفیف";
                    fvh.Sum.Text = (GetDiscount(index).Credit + GetDiscount(index).Debit).ToString();
                }
                if (GetItemAghlamType(position, index) == 5) //tax
                {
                    fvh.Name.Text = "مالیات";
                    fvh.Sum.Text = (GetTax(index).Credit + GetTax(index).Debit).ToString();
                }
                // Catches type -1, meaning a position past the last footer, and leaves the name
                // and sum blank.
                if (GetItemAghlamType(position, index) < 1 || GetItemAghlamType(position, index) > 5)
                {
                    fvh.Name.Text = "";
                    fvh.Sum.Text = "";
                }
                fvh.UnitPrice.Text = "";
                fvh.Count.Text = "";
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Fixed column titles for the first row of a factor panel.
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
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// position - 1 skips the header row. This method has no try block, so an exception here
        /// reaches GetViewOther's catch, which returns null for the row.
        /// </summary>
        private void SetOtherBody(int position, int index, ref OtherViewHolder fvh)
        {
            fvh.Price.Text = (items[index].TafsiliItems[position - 1].Debit + items[index].TafsiliItems[position - 1].Credit).ToString("N0");
            fvh.Description.Text = items[index].TafsiliItems[position - 1].AutoDescription;
        }

        private void SetOtherHeader(ref OtherViewHolder fvh)
        {
            fvh.Description.Text = "شرح";
            fvh.Price.Text = "مبلغ";
        }

        /// <summary>
        /// Flips the row's IsTafsili flag. On opening, the panel is built only if it has no
        /// children, otherwise it is just shown. On closing, it is hidden and its children removed,
        /// so the next opening rebuilds it. Because the flag persists, OnBindViewHolder restores an
        /// open panel when the row is rebound.
        /// </summary>
        private void TafsiliClick(object sender, EventArgs e)
        {
            try
            {
                var vh = recycler.GetChildViewHolder((View)sender) as SanadDetViewHolder;
                var sanad = items[vh.Index];
                if (!IsTafsili[vh.Index])
                {
                    IsTafsili[vh.Index] = true;
                    if (vh.Aghlam.ChildCount == 0)
                    {
                        var count = GetAghlamCount(vh.Index);
                        for (var i = 0; i < count; i++)
                        {
                            if (sanad.IsFactor)
                            {
                                vh.Aghlam.AddView(GetViewFactor(i, vh.Index));
                                vh.Aghlam.Visibility = ViewStates.Visible;
                                vh.Aghlam.Invalidate();
                            }
                            else
                            {
                                vh.Aghlam.AddView(GetViewOther(i, vh.Index));
                                vh.Aghlam.Visibility = ViewStates.Visible;
                                vh.Aghlam.Invalidate();
                            }
                        }
                    }
                    else
                    {
                        vh.Aghlam.Visibility = ViewStates.Visible;
                    }
                }
                else
                {
                    IsTafsili[vh.Index] = false;
                    vh.Aghlam.Visibility = ViewStates.Gone;
                    vh.Aghlam.RemoveAllViews();
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Android's Filter calls PerformFiltering on a worker thread and PublishResults on the UI
        /// thread. The matches cross between them as Java objects through ToJavaObject and
        /// ToNetObject.
        /// </summary>
        private class GardeshFilter : Filter
        {
            private RptSanadDetAdapter adapter;

            private List<ClsGardeshHesab> list;
            private Sort sort;

            public GardeshFilter(IEnumerable<ClsGardeshHesab> list, RptSanadDetAdapter adapter, Sort sort)
            {
                // ToList copies the entries, so later changes to the source list do not reach the
                // filter. A null list already throws inside ToList.
                this.list = list.ToList() ?? throw new ArgumentNullException(nameof(list));
                this.adapter = adapter ?? throw new ArgumentNullException(nameof(adapter));
                this.sort = sort;
            }

            /// <summary>
            /// Normalises the constraint with Text.FixString, then keeps entries whose
            /// AutoDescriptionShort contains it, using ordinal, case-sensitive matching. An empty
            /// constraint matches every entry, since Contains("") is true. A null constraint throws
            /// at ToString and is caught, leaving Values null, which empties the list.
            /// </summary>
            protected override FilterResults PerformFiltering(ICharSequence constraint)
            {
                FilterResults res = new FilterResults();
                try
                {
                    var tempConstraint = constraint.ToString();
                    tempConstraint = Text.FixString(tempConstraint);
                    var results =
                        list.Where(
                            e =>
                                e.AutoDescriptionShort.Contains(tempConstraint)).ToList();
                    // No matches are reported as Count 0 with null Values, and PublishResults
                    // turns that into an empty items list.
                    if (results.Count == 0)
                    {
                        res.Count = 0;
                        res.Values = null;
                    }
                    else
                    {
                        res.Count = results.Count;
                        res.Values = FromArray(results.Select(x => x.ToJavaObject()).ToArray());
                    }

                    // Releases the constraint's Java handle once it has been read.
                    constraint.Dispose();
                    return res;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
                    return res;
                }
            }

            /// <summary>
            /// Runs on the UI thread and replaces adapter.items with the matches. The original list
            /// is kept inside the filter, so clearing the search restores every entry. With a sort
            /// other than Date or DateDescending, the matches keep their original order.
            /// </summary>
            protected override void PublishResults(ICharSequence constraint, FilterResults results)
            {
                try
                {
                    // Disposes the Java list of values once its items have been converted back to
                    // .NET objects.
                    using (var values = results.Values)
                    {
                        if (values == null)
                        {
                            adapter.items = new List<ClsGardeshHesab>();
                        }
                        else
                        {
                            var resultItems =
                            values.ToArray<Object>().Select(x => x.ToNetObject<ClsGardeshHesab>());
                            if (sort == Sort.Date)
                            {
                                adapter.items =
                                resultItems.OrderBy(x => x.Date)
                                    .ToList();
                            }
                            else if (sort == Sort.DateDescending)
                            {
                                adapter.items = resultItems.OrderByDescending(x => x.Date)
                                       .ToList();
                            }
                            else
                            {
                                adapter.items = resultItems.ToList();
                            }
                        }
                    }
                    // NotifyDataSetChanged asks for a rebind, which happens on a later layout
                    // pass. RefreshSums then updates the totals and resizes IsTafsili to the new
                    // items, so the flags match before any row binds.
                    adapter.NotifyDataSetChanged();
                    adapter.RefreshSums();

                    constraint.Dispose();
                    results.Dispose();
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
                }
            }
        }
    }
}
