/*
 * Shows a list of account entries in a RecyclerView, keeps an on-screen total and count in step
 * with what is listed, and narrows the list by a search text. The constructor fixes the full list,
 * and Filter snapshots it once; every search runs over that snapshot and replaces the displayed
 * items, then refreshes the view and the total. A row tap either opens a detail screen or, in
 * select mode, returns the tapped entry's Id to the calling activity. Failures in most members are
 * logged and reported instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Firebase.Crash;

using IXRIVAN.Activities;
using IXRIVAN.DAL;
using IXRIVAN.ViewAux;

namespace IXRIVAN.Adapters
{
    class HesabListAdapter : RecyclerView.Adapter, IFilterable
    {
        /// <summary>
        /// When true, a row tap ends the host activity with a result instead of opening the detail
        /// screen.
        /// </summary>
        private readonly bool _selectMode;

        Activity context;
        HesabFilter filter;
        /// <summary>
        /// Entries currently displayed; the filter replaces this list on each published search.
        /// </summary>
        private List<ClsHesabTree> items;
        /// <summary>
        /// Full list given to the constructor; searches always start from it, never from the
        /// filtered items.
        /// </summary>
        private IEnumerable<ClsHesabTree> originalList;
        private readonly RecyclerView recycler;
        /// <summary>
        /// rem, hesabCount and remContainer belong to the host activity's layout, not to a row, and
        /// are written by RefreshSum.
        /// </summary>
        readonly PersianTextView rem;
        readonly PersianTextView hesabCount;
        private readonly RelativeLayout remContainer;
        readonly HesabTypes type;

        public HesabListAdapter(Activity context, List<ClsHesabTree> items, HesabTypes type, RecyclerView recycler, bool selectMode)
        {
            try
            {
                this.context = context;
                if (items == null)
                {
                    items = new List<ClsHesabTree>();
                }

                // Both fields start as the same list, so the unfiltered view shows every entry.
                originalList = this.items = items;
                this.type = type;
                this.recycler = recycler;
                _selectMode = selectMode;

                // These lookups need the host activity's layout to contain the aHome_ views, since
                // RefreshSum writes to them right away.
                rem = context.FindViewById<PersianTextView>(Resource.Id.aHome_remCal);
                remContainer = context.FindViewById<RelativeLayout>(Resource.Id.aHome_remContainer);
                hesabCount = context.FindViewById<PersianTextView>(Resource.Id.aHome_hesabCount);
                RefreshSum();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                FirebaseCrash.Report(ex);
            }
        }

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
                    Loger.StartLog(ex, "");
                    FirebaseCrash.Report(ex);
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returns an empty ClsHesabTree instead of throwing when the position is out of range.
        /// </summary>
        public ClsHesabTree this[int position]
        {
            get
            {
                try
                {
                    return items[position];
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex, "");
                    FirebaseCrash.Report(ex);
                    return new ClsHesabTree();
                }
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                ClsHesabTree item = items[position];
                HesabViewHolder vh = holder as HesabViewHolder;

                vh.Code.Text = item.Code;
                vh.Name.Text = item.Name;

                // The sign of Account picks the style: for example 2500 shows as green with the
                // Ryal drawable, and -2500 shows as 2,500 in red with Ryal2, so the colour carries
                // the sign.
                if (item.Account > 0)
                {
                    vh.Account.Text = item.Account.ToString("N0");
                    vh.Account.SetTextColor(Color.ParseColor("#29aa1c"));
                    vh.Ryal.SetBackgroundResource(Resource.Drawable.Ryal);
                    vh.Ryal.Visibility = ViewStates.Visible;
                }
                else if (item.Account < 0)
                {
                    vh.Account.Text = Math.Abs(item.Account).ToString("N0");
                    vh.Account.SetTextColor(Color.ParseColor("#ca2424"));
                    vh.Ryal.SetBackgroundResource(Resource.Drawable.Ryal2);
                    vh.Ryal.Visibility = ViewStates.Visible;
                }
                else
                {
                    // A zero balance shows a fixed label and hides the currency view, keeping its
                    // space in the row.
                    vh.Account.Text = "بی حساب";
                    vh.Account.SetTextColor(Color.DarkGray);
                    vh.Ryal.Visibility = ViewStates.Invisible;
                }

                if (type == HesabTypes.Bank)
                {
                    vh.Icon.SetImageResource(Resource.Drawable.bank128);
                }
                else
                {
                    vh.Icon.SetImageResource(Resource.Drawable.box128);
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                FirebaseCrash.Report(ex);
            }
        }

        private class HesabViewHolder : RecyclerView.ViewHolder
        {
            public HesabViewHolder(View itemView) : base(itemView)
            {
                Code = itemView.FindViewById<PersianTextView>(Resource.Id.rowHesab_code);
                Name = itemView.FindViewById<PersianTextView>(Resource.Id.rowHesab_title);
                Ryal = itemView.FindViewById<PersianTextView>(Resource.Id.rowHesab_ryal);
                Account = itemView.FindViewById<PersianTextView>(Resource.Id.rowHesab_account);
                Icon = itemView.FindViewById<ImageView>(Resource.Id.rowHesabImg);
            }

            public PersianTextView Code { get; }
            public PersianTextView Name { get; }
            public PersianTextView Ryal { get; }
            public PersianTextView Account { get; }
            public ImageView Icon { get; }
        }

        /// <summary>
        /// The click handler is attached once, when the holder is created, so reused holders do not
        /// gain extra handlers; the row position is found at click time for the same reason.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.CV_Hesab, parent, false);
            itemView.FindViewById<LinearLayout>(Resource.Id.rowHesab_parentView).Click += ParentView_Click;
            return new HesabViewHolder(itemView);
        }

        private void ParentView_Click(object sender, EventArgs e)
        {
            try
            {
                View itemView = (View)sender;
                // The position comes from the RecyclerView at click time, because a reused row can
                // show a different entry than when it was created.
                int position = recycler.GetChildAdapterPosition(itemView);

                if (!_selectMode)
                {
                    Intent ir = new Intent(context, typeof(RptSanadDetActivity));
                    ir.PutExtra("CustomerID", items[position].HesabId.ToString());
                    // The type is sent as its numeric short value in text form.
                    ir.PutExtra("HesabType", ((short)type).ToString());
                    context.StartActivity(ir);
                }
                else
                {
                    Intent intent = new Intent();
                    long selected = items[position].Id;
                    intent.PutExtra("SelectedId", selected.ToString());

                    // An entry whose Id is zero or negative does nothing in select mode; the
                    // activity stays open.
                    if (selected > 0)
                    {
                        context.SetResult(Result.Ok, intent);
                        context.Finish();
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                FirebaseCrash.Report(ex);
            }
        }

        public Filter Filter
        {
            get
            {
                // Created once and kept, so it holds the list as it was when Filter was first
                // read.
                if (filter == null)
                {
                    filter = new HesabFilter(originalList, this);
                }

                return filter;
            }
        }

        class HesabFilter : Filter
        {
            readonly HesabListAdapter adapter;
            readonly List<ClsHesabTree> list;

            public HesabFilter(IEnumerable<ClsHesabTree> list, HesabListAdapter adapter)
            {
                // ToList gives the filter its own list, so later changes to the adapter's items do
                // not alter what searches run over.
                this.list = list.ToList() ?? throw new ArgumentNullException(nameof(list));
                this.adapter = adapter ?? throw new ArgumentNullException(nameof(adapter));
            }

            /// <summary>
            /// Android runs this on a worker thread; it only builds results and leaves the
            /// adapter's items alone.
            /// </summary>
            protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
            {
                FilterResults results = new FilterResults();
                List<ClsHesabTree> items = new List<ClsHesabTree>();
                string constraintLower = constraint.ToString();
                constraintLower = Text.FixString(constraintLower);

                foreach (ClsHesabTree obj in list)
                {
                    // An entry matches when the cleaned text is a substring of its parent name or
                    // its own name; an empty search text matches every entry.
                    if (obj.ParentName.Contains(constraintLower)
                        || obj.Name.Contains(constraintLower))
                    {
                        items.Add(obj);
                    }
                }

                if (items.Count == 0)
                {
                    results.Count = 0;
                    results.Values = null;
                }
                else
                {
                    results.Count = items.Count;
                    // Entries are turned into Java objects so they can travel through
                    // FilterResults, and PublishResults turns them back.
                    results.Values = Java.Lang.Object.FromArray(items.Select(x => x.ToJavaObject()).ToArray());
                }

                constraint.Dispose();
                return results;
            }

            protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
            {
                using (var values = results.Values)
                {
                    // Null values mean no match and leave the list empty.
                    if (values == null)
                    {
                        adapter.items = new List<ClsHesabTree>();
                    }
                    else
                    {
                        adapter.items = values.ToArray<Java.Lang.Object>().Select(x => x.ToNetObject<ClsHesabTree>()).ToList();
                    }
                }

                // The refresh is posted to the UI thread, where the RecyclerView must be notified.
                adapter.context.RunOnUiThread(() =>
                {
                    adapter.NotifyDataSetChanged();
                });

                // The total and count are recomputed over the filtered items, so they show only
                // what is listed.
                adapter.RefreshSum();

                constraint.Dispose();
                results.Dispose();
            }
        }

        /// <summary>
        /// Sums Account over the displayed items, shows the absolute total and the count, then
        /// colours the container by the sign and the account type.
        /// </summary>
        private void RefreshSum()
        {
            decimal sum = default;
            int count = 0;

            var items = this.items;
            foreach (ClsHesabTree item in items)
            {
                count += 1;
                sum += item.Account;
            }

            rem.Text = Math.Abs(sum).ToString("N0");
            hesabCount.Text = count.ToString();

            // Bank and Sandogh use the opposite colours from other types: a sum of -1500 shows
            // 1,500 on dark green for them and on dark red for the rest; zero is light gray for
            // all.
            switch (type)
            {
                case HesabTypes.Sandogh:
                case HesabTypes.Bank:
                    if (sum < 0)
                    {
                        remContainer.SetBackgroundColor(Color.DarkGreen);
                    }
                    else if (sum > 0)
                    {
                        remContainer.SetBackgroundColor(Color.DarkRed);
                    }
                    else
                    {
                        remContainer.SetBackgroundColor(Color.LightGray);
                    }
                    break;
                default:
                    if (sum < 0)
                    {
                        remContainer.SetBackgroundColor(Color.DarkRed);
                    }
                    else if (sum > 0)
                    {
                        remContainer.SetBackgroundColor(Color.DarkGreen);
                    }
                    else
                    {
                        remContainer.SetBackgroundColor(Color.LightGray);
                    }
                    break;
            }
        }
    }
}
