/*
 * Shows ClsHesabTree accounts in a ListView, with the HesabTypes value choosing the row icon and
 * how the total is coloured. RefreshSum writes the signed total of the current items, shown
 * without its sign, plus the item count into views owned by the activity. It runs once at
 * construction and again after every filter result. HesabFilter matches against the list captured
 * when the filter was created. It replaces items with the matches, asks the list to redraw, and
 * then recomputes the total, so the total always reflects what is shown.
 */
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Util;
using Android.Content;
using Android.Text;
using IXRIVAN.ViewAux;
using IXRIVAN.DAL;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRIVAN
{
    class HesabListAdapter : BaseAdapter<ClsHesabTree>, IFilterable
    {
        /// <summary>
        /// The currently shown accounts; the filter replaces this list. originalList keeps the
        /// constructor's list for the filter.
        /// </summary>
        public List<ClsHesabTree> items;
        Activity context;
        HesabFilter filter;
        IEnumerable<ClsHesabTree> originalList;
        RelativeLayout remContainer;
        PersianTextView rem, hesabCount;

        HesabTypes type;
        /// <summary>
        /// The activity must contain the sumOfAccount, sumOfAccountContainer and hesabCount views,
        /// because RefreshSum writes to them right away.
        /// </summary>
        public HesabListAdapter(Activity context, List<ClsHesabTree> items, HesabTypes type) : base()
        {
            try
            {
                this.context = context;
                if (items == null)
                    items = new List<ClsHesabTree>();
                originalList = this.items = items;
                this.type = type;
                rem = context.FindViewById<PersianTextView>(Resource.Id.sumOfAccount);
                remContainer = context.FindViewById<RelativeLayout>(Resource.Id.sumOfAccountContainer);
                hesabCount = context.FindViewById<PersianTextView>(Resource.Id.hesabCount);
                RefreshSum();
            }
            catch (Exception ex) { Loger.StartLog(ex); }
        }

        /// <summary>
        /// An out-of-range position is logged and returns 0. GetItemHesabId below does the same.
        /// </summary>
        public override long GetItemId(int position)
        {
            try
            {
                 return items[position].Id;
            }
            catch (Exception ex) { Loger.StartLog(ex); return 0; }
        }
        public long GetItemHesabId(int position)
        {
            try
            {
                return items[position].HesabId;
            }
            catch (Exception ex) { Loger.StartLog(ex); return 0; }
        }
        public override ClsHesabTree this[int position]
        {
            get 
            {
                try
                {
                    // An out-of-range position returns an empty new ClsHesabTree rather than
                    // throwing.
                    return items[position];
                }
                catch (Exception ex) { Loger.StartLog(ex);return new ClsHesabTree(); }
            }
        }

        public override int Count
        {
            get 
            {
                try
                {
                    return items.Count;
                }
                catch (Exception ex) { Loger.StartLog(ex); return 0; }
            }
        }

        public Filter Filter
        {
            get
            {
                if (filter == null)
                {
                   // Built once, over originalList, so every search scans the full list captured
                   // here and never a previous result.
                   filter = new HesabFilter(originalList, this);
                }
                return filter;
            }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                var item = items[position];
                View view = convertView;
                // A recycled convertView is reused, and every field is rewritten below so no
                // values are left over from its previous account.
                if (view == null) // no view to re-use, create new
                    view = context.LayoutInflater.Inflate(Resource.Layout.HesabListItem, null);
                view.FindViewById<TextView>(Resource.Id.HesabItemCodeTextView).Text = item.Code;
                view.FindViewById<TextView>(Resource.Id.HesabItemNameTextView).Text = item.Name ;
                // A positive balance is shown in green with a left arrow.
                if (item.Account > 0)
                {
                    view.FindViewById<TextView>(Resource.Id.HesabItemRemainTextView).Text = item.Account.ToString("N0");
                    view.FindViewById<TextView>(Resource.Id.HesabItemRemainTextView).SetTextColor(Color.ParseColor("#29aa1c"));
                    view.FindViewById<TextView>(Resource.Id.HesabItemRemainTextView_Arrow).SetBackgroundResource(Resource.Mipmap.ArrowLeft);
                    view.FindViewById<TextView>(Resource.Id.HesabItemRemainTextView_Arrow).Visibility = ViewStates.Visible;
                }
                else if (item.Account < 0)
                {
                    // A negative balance is shown as its absolute value in red with a right arrow,
                    // so the sign is carried only by colour and arrow. For example, -2500 shows as
                    // 2,500.
                    view.FindViewById<TextView>(Resource.Id.HesabItemRemainTextView).Text = Math.Abs(item.Account).ToString("N0");
                    view.FindViewById<TextView>(Resource.Id.HesabItemRemainTextView).SetTextColor(Color.ParseColor("#ca2424"));
                    view.FindViewById<TextView>(Resource.Id.HesabItemRemainTextView_Arrow).SetBackgroundResource(Resource.Mipmap.ArrowRight);
                    view.FindViewById<TextView>(Resource.Id.HesabItemRemainTextView_Arrow).Visibility = ViewStates.Visible;
                }
                else
                {
                    view.FindViewById<TextView>(Resource.Id.HesabItemRemainTextView).Text = "بی حساب";
                    view.FindViewById<TextView>(Resource.Id.HesabItemRemainTextView).SetTextColor(Color.DarkGray);
                    // A zero balance shows fixed text, and the arrow is made invisible rather than
                    // gone, so it still takes its space in the row.
                    view.FindViewById<TextView>(Resource.Id.HesabItemRemainTextView_Arrow).Visibility = ViewStates.Invisible;
                }
                // Only Bank gets the bank icon; every other type shows the cash desk icon.
                if (type == HesabTypes.Bank)
                    view.FindViewById<ImageView>(Resource.Id.HesabItemImageView).SetImageResource(Resource.Mipmap.HesabBankIcon);
                else
                    view.FindViewById<ImageView>(Resource.Id.HesabItemImageView).SetImageResource(Resource.Mipmap.cashDesk);
                return view;
            }
            catch (Exception ex) { Loger.StartLog(ex); return null; }
        }
        /// <summary>
        /// Sums the signed balances of the current items. For balances 100 and -300 the sum is
        /// -200, shown as 200, with a count of 2.
        /// </summary>
        private void RefreshSum()
        {
            decimal sum = 0;
            int count = 0;
            foreach (var item in items)
            {
                count++;
                sum += item.Account;
            }
            rem.Text = Math.Abs(sum).ToString("N0");
            hesabCount.Text = count.ToString();
            // For Sandogh and Bank, a negative sum turns the container green and a positive sum
            // turns it red. Any other type uses the opposite mapping. Using the -200 example
            // above, a Bank list turns green and any other type turns red.
            switch (type)
            {
                case HesabTypes.Sandogh:
                    if (sum < 0)
                        remContainer.SetBackgroundColor(Color.DarkGreen);
                    else if (sum > 0)
                        remContainer.SetBackgroundColor(Color.DarkRed);
                    else
                        remContainer.SetBackgroundColor(Color.LightGray);
                    break;
                case HesabTypes.Bank:
                    if (sum < 0)
                        remContainer.SetBackgroundColor(Color.DarkGreen);
                    else if (sum > 0)
                        remContainer.SetBackgroundColor(Color.DarkRed);
                    else
                        remContainer.SetBackgroundColor(Color.LightGray);
                    break;
                default:
                    if (sum < 0)
                        remContainer.SetBackgroundColor(Color.DarkRed);
                    else if (sum > 0)
                        remContainer.SetBackgroundColor(Color.DarkGreen);
                    else
                        remContainer.SetBackgroundColor(Color.LightGray);
                    break;
            }
        }

        private class HesabFilter : Filter
        {
            List<ClsHesabTree> list;
            HesabListAdapter adapter;
            public HesabFilter(IEnumerable<ClsHesabTree> list, HesabListAdapter adapter)
            {
                // Copies the list once, so later changes to the adapter's items do not change what
                // is searched.
                this.list = list.ToList() ?? throw new ArgumentNullException(nameof(list));
                this.adapter = adapter ?? throw new ArgumentNullException(nameof(adapter));
            }

            protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
            {
                var returnObj = new FilterResults();
                var results = new List<ClsHesabTree>();

                var add = constraint.ToString();
                // The text is not trimmed. Contains is ordinal and case-sensitive. An empty
                // constraint matches every item, because every string contains "".
                add = Text.FixString(add);
                foreach (var item in list)
                {
                    if (item.ParentName.Contains(add) || item.Name.Contains(add)) 
                        results.Add(item);
                }

                if (results.Count == 0)
                {
                    returnObj.Count = 0;
                    returnObj.Values = null;
                }
                else
                {
                    returnObj.Count = results.Count;
                    // Results are wrapped as Java objects because FilterResults.Values must hold a
                    // Java object; PublishResults unwraps them.
                    returnObj.Values = Java.Lang.Object.FromArray(results.Select(x => x.ToJavaObject()).ToArray());
                }
                constraint.Dispose();
                return returnObj;
            }

            protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
            {
                using (var values = results.Values)
                {
                    if (values == null)
                    {
                        adapter.items = new List<ClsHesabTree>();
                    }
                    else
                    {
                        // A null Values, meaning no match, becomes an empty list. Otherwise the
                        // wrapped accounts are converted back in the same order.
                        adapter.items = values
                            .ToArray<Java.Lang.Object>()
                            .Select(r => r.ToNetObject<ClsHesabTree>())
                            .ToList();
                    }
                }

                // The redraw is requested on the UI thread, and the total is recomputed over the
                // filtered items only.
                adapter.context.RunOnUiThread(() => { adapter.NotifyDataSetChanged(); });
                adapter.RefreshSum();
                constraint.Dispose();
                // Disposed last, after Values has already been read and released.
                results.Dispose();
            }
        }

    }
    
}
