/*
 * Lists ClsHesabTree entries in a ListView, supports text filtering, and keeps the summary views
 * on the host activity in step with the rows shown. The constructor keeps the full list as
 * originalList and the shown list as items, finds the activity's total, count and total-container
 * views, and fills them through RefreshSum. The nested HesabFilter matches against a copy of
 * originalList in PerformFiltering. Its PublishResults replaces items, queues a redraw on the UI
 * thread and calls RefreshSum again. GetView renders rows from items, so rows and totals describe
 * the same set.
 */
using System;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Java.Lang;
using IXRIVAN;
using System.Collections.Generic;
using IXRIVAN.DAL;
using System.Linq;
using IXRIVAN.ViewAux;
using System.Runtime.CompilerServices;
using static Android.Widget.Filter;

namespace IXRIVAN
{
    class ListHesab_Adapter : BaseAdapter<ClsHesabTree>, Android.Widget.IFilterable
    {
        /// <summary>
        /// The entries currently shown. HesabFilter swaps this list for its result list, while
        /// originalList keeps the unfiltered source.
        /// </summary>
        public List<ClsHesabTree> items;
        Activity context;
        HesabFilter filter;
        /// <summary>
        /// Unfiltered source for HesabFilter; it starts as the same list object as items.
        /// </summary>
        IEnumerable<ClsHesabTree> originalList;
        RelativeLayout remContainer;
        PersianTextView rem;
        /// <summary>
        /// These views belong to the activity layout, not to a row, so they show totals for the
        /// whole visible list.
        /// </summary>
        PersianTextView hesabCount;
        HesabTypes type;

        public ListHesab_Adapter(Activity context, List<ClsHesabTree> items, HesabTypes type) : base()
        {
            try
            {
                this.context = context;
                // A null list becomes an empty one, so Count, RefreshSum and the filter all work
                // on zero items.
                if(items == null)
                {
                    items = new List<ClsHesabTree>();
                }
                this.originalList = this.items = items;

                this.type = type;

                rem = context.FindViewById<PersianTextView>(Resource.Id.lst_itm_blanc_rem);
                remContainer = context.FindViewById<RelativeLayout>(Resource.Id.lst_itm_blanc_rem_container);
                hesabCount = context.FindViewById<PersianTextView>(Resource.Id.lst_itm_blanc_count);

                // Needs rem, hesabCount and remContainer to have been found above, since it writes
                // to them directly.
                RefreshSum();
            }
            catch(System.Exception error)
            {
                Loger.StartLog(error);
            }

        }

        public override long GetItemId(int position)
        {
            try
            {
                return items[position].Id;
            }
            catch (System.Exception error)
            {
                Loger.StartLog(error);
                return 0;
            }
        }

        /// <summary>
        /// Unlike GetItemId, returns the entry's HesabId rather than its Id, with 0 on a bad
        /// position.
        /// </summary>
        public long GetItemHesabId(int position)
        {
            try
            {
                return items[position].HesabId;
            }
            catch (System.Exception error)
            {
                Loger.StartLog(error);
                return 0;
            }
        }

        public override ClsHesabTree this[int position]
        {
            get
            {
                try
                {
                    return items[position];
                }
                catch (System.Exception error)
                {
                    Loger.StartLog(error);
                    // On a bad position a fresh empty ClsHesabTree is returned rather than null.
                    return new ClsHesabTree();
                }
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
                catch (System.Exception error)
                {
                    Loger.StartLog(error);
                    return 0;
                }
            }
        }

        /// <summary>
        /// The filter is created on first use only, so its snapshot of originalList is taken at
        /// that moment.
        /// </summary>
        public Filter Filter
        {
            get
            {
                if (filter == null)
                {
                    filter = new HesabFilter(originalList, this);
                }

                return filter;
            }
        }

        class HesabFilter : Filter
        {
            List<ClsHesabTree> list;
            ListHesab_Adapter adapter;

            public HesabFilter(IEnumerable<ClsHesabTree> list, ListHesab_Adapter adapter) : base()
            {
                // ToList copies the source, so filtering reads a fixed snapshot taken when the
                // filter is created.
                this.list = list.ToList() ?? throw new System.ArgumentNullException(nameof(list));
                this.adapter = adapter ?? throw new System.ArgumentNullException(nameof(adapter));
            }

            /// <summary>
            /// Android runs this on a worker thread. The constraint is normalized with
            /// Text.FixString, and an entry is kept when the constraint occurs in its ParentName or
            /// its Name. An empty constraint matches every entry, because every string contains "".
            /// </summary>
            protected override FilterResults PerformFiltering(ICharSequence constraint)
            {
                FilterResults filterReults = new FilterResults();
                List<ClsHesabTree> result = new List<ClsHesabTree>();
                string constraintt = constraint.ToString();
                constraintt = IXRIVAN.Text.FixString(constraintt);
                foreach(ClsHesabTree clsHes in list)
                {
                    if (clsHes.ParentName.Contains(constraintt) || clsHes.Name.Contains(constraintt))
                    {
                        result.Add(clsHes);
                    }
                }

                // No matches are reported as Count 0 with null Values, which PublishResults turns
                // into an empty list.
                if (result.Count == 0)
                {
                    filterReults.Count = 0;
                    filterReults.Values = null;
                }
                else
                {
                    filterReults.Count = result.Count;
                    // Each match is converted to a Java object so the list can travel inside
                    // FilterResults; PublishResults rebuilds it with ToNetObject.
                    filterReults.Values = Java.Lang.Object.FromArray(result.Select(x => x.ToJavaObject()).ToArray());
                }

                constraint.Dispose();

                return filterReults;
            }

            /// <summary>
            /// Replaces items with the matches, queues NotifyDataSetChanged on the UI thread, and
            /// recomputes the activity totals from the new items.
            /// </summary>
            protected override void PublishResults(ICharSequence constraint, FilterResults results)
            {
                using (Java.Lang.Object values = results.Values)
                    if (values == null)
                    {
                        adapter.items = new List<ClsHesabTree>();
                    }
                    else
                    {
                        adapter.items = values.ToArray<Java.Lang.Object>().Select(x => x.ToNetObject<ClsHesabTree>()).ToList();
                    }
                adapter.context.RunOnUiThread(() =>
                {
                    adapter.NotifyDataSetChanged();
                });
                adapter.RefreshSum();
                constraint.Dispose();
                results.Dispose();
            }

        }

        /// <summary>
        /// Reuses convertView when one is given; otherwise it inflates a new row without attaching
        /// it to a parent. Any exception is logged and null is returned.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                ClsHesabTree tempItem = items[position];
                View view = convertView;

                if (view == null)
                {
                    view = context.LayoutInflater.Inflate(Resource.Layout.list_blanc_item, null);

                }

                view.FindViewById<TextView>(Resource.Id.list_blanc_item_code).Text = tempItem.Code;
                view.FindViewById<TextView>(Resource.Id.list_blanc_item_title).Text = tempItem.Name;

                // The sign of Account chooses the display. Positive shows the amount with the
                // green arrow; negative shows its absolute value with the red arrow, so -2500
                // shows as "2,500". Zero shows a fixed label in dark gray and hides the arrow with
                // Invisible, which keeps its space.
                if (tempItem.Account > 0)
                {
                    view.FindViewById<TextView>(Resource.Id.list_blanc_item_rem).Text = tempItem.Account.ToString("N0");
                    view.FindViewById<TextView>(Resource.Id.list_blanc_item_rem).SetTextColor(Color.ParseColor("#29aa1c"));
                    view.FindViewById<TextView>(Resource.Id.list_blanc_item_rem_img).SetBackgroundResource(Resource.Drawable.arrow_green);
                    view.FindViewById<TextView>(Resource.Id.list_blanc_item_rem_img).Visibility = ViewStates.Visible;
                }
                else if (tempItem.Account < 0)
                {
                    view.FindViewById<TextView>(Resource.Id.list_blanc_item_rem).Text = System.Math.Abs(tempItem.Account).ToString("N0");
                    view.FindViewById<TextView>(Resource.Id.list_blanc_item_rem).SetTextColor(Color.ParseColor("#ca2424"));
                    view.FindViewById<TextView>(Resource.Id.list_blanc_item_rem_img).SetBackgroundResource(Resource.Drawable.arrow_red);
                    view.FindViewById<TextView>(Resource.Id.list_blanc_item_rem_img).Visibility = ViewStates.Visible;
                }
                else
                {
                    view.FindViewById<TextView>(Resource.Id.list_blanc_item_rem).Text = "بی حساب";
                    view.FindViewById<TextView>(Resource.Id.list_blanc_item_rem).SetTextColor(Color.DarkGray);
                    view.FindViewById<TextView>(Resource.Id.list_blanc_item_rem_img).Visibility = ViewStates.Invisible;
                }

                // Bank lists use the bank icon; any other type uses the general account icon.
                if (type == HesabTypes.Bank)
                {
                    view.FindViewById<ImageView>(Resource.Id.list_blanc_item_img).SetImageResource(Resource.Drawable.banks);
                }
                else
                {
                    view.FindViewById<ImageView>(Resource.Id.list_blanc_item_img).SetImageResource(Resource.Drawable.hesab_list);
                }



                return view;
            }
            catch (System.Exception error)
            {
                Loger.StartLog(error);
                return null;
            }
        }

        /// <summary>
        /// Sums Account over items (the filtered list) and shows the absolute total and the entry
        /// count. The sign of the total sets the background: for Sandogh and Bank a negative total
        /// is dark green and a positive one dark red, and every other type uses the opposite. A
        /// total of -1000 therefore shows "1,000" on green for Bank and on red for the default
        /// case; zero is light gray in all cases.
        /// </summary>
        void RefreshSum()
        {
            decimal sum = 0;
            int count = 0;
            foreach (ClsHesabTree tempTree in items)
            {
                count++;
                sum += tempTree.Account;
            }

            rem.Text = System.Math.Abs(sum).ToString("N0");
            hesabCount.Text = count.ToString();

            switch (type)
            {
                case HesabTypes.Sandogh:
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
