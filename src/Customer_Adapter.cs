/*
 * Shows customer balance summaries in a RecyclerView, colours each row by the sign of its balance,
 * and sends a tap either to the ItemPicked callback or to a customer screen. A long press opens a
 * report screen instead. The nested CustomersFilter runs a database search using field flags read
 * from shared preferences. It then replaces the adapter's items list, asks the view to redraw, and
 * calls RefreshSums. Binding, item ids and the totals all read that same items field, so whatever
 * the filter publishes is what the user sees and what gets totalled. The constructor writes to the
 * activity's crxsum and dbrsum views, so the activity layout must already contain them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;

using Android.Support.V7.Widget;

using IXRIVAN.DAL;
using IXRIVAN.ViewAux;

namespace IXRIVAN
{
    /// <summary>
    /// Customer list in the sort order chosen in Settings ("customerSort"; by LastName, then Name,
    /// when none is chosen). The activity's two total views show the sums of negative and of
    /// positive balances.
    /// </summary>
    class Customer_Adapter : RecyclerView.Adapter, IFilterable
    {
        /// <summary>
        /// The sorted list built at construction; the filter receives it when first created. The
        /// items field starts as this same list, and the filter later replaces items with each
        /// search result.
        /// </summary>
        public List<IXRIVAN.DAL.ClsCustomerSummary> originalItems;
        public List<IXRIVAN.DAL.ClsCustomerSummary> items;
        Android.App.Activity context;
        CustomersFilter filter;
        RecyclerView recycler;
        /// <summary>
        /// When set, a row tap passes the item's id here instead of opening the customer detail
        /// screen.
        /// </summary>
        public Action<long> ItemPicked;
        public Customer_Adapter(Android.App.Activity context, List<IXRIVAN.DAL.ClsCustomerSummary> items, RecyclerView recycler) : base()
        {
            try
            {
                // A null list becomes empty so that sorting and RefreshSums still get a list to
                // work on.
                if (items == null)
                    items = new List<IXRIVAN.DAL.ClsCustomerSummary>();
                this.context = context;
                // Sorting builds a new list, so the caller's list keeps its own order.
                items = CustomerAdapter.Sort(context, items).ToList();
                originalItems = this.items = items;
                this.recycler = recycler;
                // The red view receives the negative-balance total and the green view the positive
                // total (see RefreshSums), so each colour matches what its view shows.
                context.FindViewById<Android.Widget.TextView>(Resource.Id.crxsum).SetBackgroundColor(Android.Graphics.Color.DarkRed);
                context.FindViewById<Android.Widget.TextView>(Resource.Id.dbrsum).SetBackgroundColor(Android.Graphics.Color.DarkGreen);
                RefreshSums();
            }
            catch (Exception ex) { IXRIVAN.DAL.Loger.StartLog(ex); }
        }
        #region RecyclerView Overrides Handling

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                IXRIVAN.DAL.ClsCustomerSummary item = items[position];

                CustomersViewHolder vh = holder as CustomersViewHolder;

                vh.Code.Text = item.Code;
                vh.Sum.Text = item.AccountHorofiLong;
                vh.Name.Text = item.FullName;

                SetSum(ref vh, item);

                // Holders are recycled and rebound many times. Removing the handler before adding
                // it keeps exactly one subscription per view; otherwise a single tap would fire
                // once for each past bind.
                vh.Parent.LongClick -= CustomerListview_LongClick;
                vh.Parent.LongClick += CustomerListview_LongClick;
                vh.Parent.Click -= OnMainListItemClick;
                vh.Parent.Click += OnMainListItemClick;
            }
            catch (Exception ex) { IXRIVAN.DAL.Loger.StartLog(ex); }
        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // attachToRoot is false because RecyclerView adds the row view to the parent itself.
            return new CustomersViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.customers_list_layout, parent, false));
        }
        private class CustomersViewHolder : RecyclerView.ViewHolder
        {
            public PersianTextView Sum { get; set; }
            public PersianTextView Code { get; set; }
            public PersianTextView Name { get; set; }
            public LinearLayout Parent { get; set; }
            /// <summary>
            /// Looks up the row's views once per inflated row, so rebinding does not search the
            /// view tree again.
            /// </summary>
            public CustomersViewHolder(View itemView) : base(itemView)
            {
                // Locate and cache view references
                Name = itemView.FindViewById<PersianTextView>(Resource.Id.customers_list_layout_title);
                Sum = itemView.FindViewById<PersianTextView>(Resource.Id.customers_list_layout_sum);
                Code = itemView.FindViewById<PersianTextView>(Resource.Id.customers_list_layout_code);
                Parent = itemView.FindViewById<LinearLayout>(Resource.Id.customers_parent);
            }
        }
        #endregion

        #region IFilterable Implementation

        public Filter Filter
        {
            get
            {
                // Created on first access and then reused. The filter reads its search-field flags
                // from preferences in its constructor, so later changes to those settings are not
                // seen by this adapter instance.
                if (filter == null)
                {
                    filter = new CustomersFilter(originalItems, this, context);
                    return filter;
                }
                return filter;

            }

        }
        #endregion

        #region IAutoCompleteAdapter Implementation
        public override long GetItemId(int position)
        {
            try
            {
                // An invalid position, such as -1 from a view that has no adapter position, throws
                // inside the try; the exception is logged and -1 is returned as the id.
                return items[position].Id;
            }
            catch (Exception ex)
            {
                IXRIVAN.DAL.Loger.StartLog(ex);
                return -1;
            }
        }
        public override int ItemCount
        {
            get
            {
                try
                {
                    // Returns 0 if items is null, since the exception is caught and logged.
                    return items.Count;
                }
                catch (Exception ex)
                {
                    IXRIVAN.DAL.Loger.StartLog(ex);
                    return 0;
                }
            }

        }
        #endregion
        /// <summary>
        /// Both background and text colour are set in every branch, because a recycled holder would
        /// otherwise keep the previous customer's colours. Positive balances get green on white,
        /// negative get red on white, and zero gets grey.
        /// </summary>
        private void SetSum(ref CustomersViewHolder cvh, IXRIVAN.DAL.ClsCustomerSummary item)
        {
            if (item.Account > 0)
            {
                cvh.Sum.SetBackgroundColor(Android.Graphics.Color.DarkGreen);
                cvh.Sum.SetTextColor(Android.Graphics.Color.White);
            }
            else if (item.Account < 0)
            {
                cvh.Sum.SetBackgroundColor(Android.Graphics.Color.DarkRed);
                cvh.Sum.SetTextColor(Android.Graphics.Color.White);
            }
            else
            {
                cvh.Sum.SetBackgroundColor(Android.Graphics.Color.LightGray);
                cvh.Sum.SetTextColor(Android.Graphics.Color.DarkGray);
            }
        }

        /// <summary>
        /// Recomputes the two totals from the current items list. For balances -50, -30 and 20,
        /// debtor becomes 80 with a count of 2, and creditor becomes 20 with a count of 1.
        /// </summary>
        void RefreshSums()
        {
            decimal debtor = 0;
            decimal creditor = 0;
            int debtorCount = 0;
            int creditorCount = 0;

            foreach (var item in items)
            {
                try
                {
                    // Null entries are skipped. Zero balances go into neither total nor either
                    // count.
                    if (item == null) continue;
                    if (item.Account < 0)
                    {
                        // Subtracting a negative balance keeps the debtor total positive.
                        debtor -= item.Account;
                        debtorCount++;
                    }
                    else if (item.Account > 0)
                    {
                        creditorCount++;
                        creditor += item.Account;
                    }
                }
                catch (Exception ex) { Loger.StartLog(ex); }
            }
            // Each view shows two lines: the amount, then the count. Both use N0 format, which
            // applies the current culture's group separators and drops decimals.
            context.FindViewById<TextView>(Resource.Id.dbrsum).Text = $"{creditor.ToString("N0")}\r\n{creditorCount.ToString("N0")}";
            context.FindViewById<TextView>(Resource.Id.crxsum).Text = $"{debtor.ToString("N0")}\r\n{debtorCount.ToString("N0")}";
        }

        private void CustomerListview_LongClick(object sender, View.LongClickEventArgs e)
        {
            long id = 0;
            // The position comes from the tapped view; GetItemId turns an invalid position into an
            // id of -1.
            int pos = recycler.GetChildAdapterPosition(sender as View);
            id = GetItemId(pos);
            var intent = new Intent(context, typeof(Activities.RptSanadDetActivity));
            // Both extras are sent as strings, with HesabType fixed at "1". The activity starts
            // with request code 0.
            intent.PutExtra("CustomerID", id.ToString());
            intent.PutExtra("HesabType", ((short)1).ToString());
            context.StartActivityForResult(intent, 0);
        }
        protected void OnMainListItemClick(object sender, System.EventArgs e)
        {
            try
            {
                long id = 0;
                int pos = recycler.GetChildAdapterPosition(sender as View);
                id = GetItemId(pos);
                // In picker mode the callback replaces navigation entirely.
                if (ItemPicked != null) { ItemPicked(id); return; }
                var intent = new Intent(context, typeof(Activities.CustomerDetailActivity));
                // Here customerId is a long extra, unlike the string CustomerID sent on long
                // press.
                intent.PutExtra("customerId", id);
                
                context.StartActivity(intent);
            }
            catch (Exception ex) { Loger.StartLog(ex); }
        }

        /// <summary>
        /// Filters by querying the database rather than the in-memory list. Its results become the
        /// adapter's items.
        /// </summary>
        private class CustomersFilter : Filter
        {
            Customer_Adapter adapter;
            List<IXRIVAN.DAL.ClsCustomerSummary> list = new List<IXRIVAN.DAL.ClsCustomerSummary>();
            Android.App.Activity context;
            bool[] filters;
            public CustomersFilter(IEnumerable<IXRIVAN.DAL.ClsCustomerSummary> list, Customer_Adapter adapter, Android.App.Activity context)
            {
                this.list = list.ToList() ?? throw new ArgumentNullException(nameof(list));
                this.adapter = adapter ?? throw new ArgumentNullException(nameof(adapter));
                this.context = context;
                // The flags are passed by position to GetAllByFilter, so the index order decides
                // which field each flag controls. Code, name and surname searching are on by
                // default; every other field is off.
                filters = new bool[12];
                ISharedPreferences shared = context.GetSharedPreferences("ixrivan.ixrivan", FileCreationMode.Private);
                filters[0] = shared.GetBoolean("searchCustomersForCode", true);
                filters[1] = shared.GetBoolean("searchCustomersForName", true);
                filters[2] = shared.GetBoolean("searchCustomersForSureName", true);
                filters[3] = shared.GetBoolean("searchCustomersForTel1", false);
                filters[4] = shared.GetBoolean("searchCustomersForTel2", false);
                filters[5] = shared.GetBoolean("searchCustomersForMob1", false);
                filters[6] = shared.GetBoolean("searchCustomersForMob2", false);
                filters[7] = shared.GetBoolean("searchCustomersForAdd1", false);
                filters[8] = shared.GetBoolean("searchCustomersForAdd2", false);
                filters[9] = shared.GetBoolean("searchCustomersForFax", false);
                filters[10] = shared.GetBoolean("searchCustomersForZip", false);
                filters[11] = shared.GetBoolean("searchCustomersForDescription", false);
            }

            protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
            {
                FilterResults returnObj = new FilterResults();
                try
                {
                    var results = new List<IXRIVAN.DAL.ClsCustomerSummary>();

                    // A null constraint throws here. The catch logs it and the unfilled result
                    // makes PublishResults show an empty list.
                    var add = constraint.ToString();
                    add = Text.FixString(add).Trim();
                    // Android runs PerformFiltering on a worker thread, so this database query
                    // stays off the UI thread.
                    var temp = IXRIVAN.DAL.ClsCustomerSummary.GetAllByFilter(add, filters, -1);

                results = temp.OrderBy(x => x.LastName).ThenBy(x => x.Name).ToList();
                    if (results.Count == 0)
                    {
                        //noResult
                        returnObj.Count = 0;
                        // Null Values is the signal for no matches; PublishResults turns it into
                        // an empty list.
                        returnObj.Values = null;
                    }
                    else
                    {
                        //Result
                        returnObj.Count = results.Count;
                        // FilterResults.Values must hold a Java object, so each summary is wrapped
                        // here and unwrapped again in PublishResults.
                        returnObj.Values = FromArray(results.Select(x => x.ToJavaObject()).ToArray());
                    }
                    constraint.Dispose();
                }
                catch (Exception ex) { Loger.StartLog(ex); }
                return returnObj;
            }
            protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
            {
                try
                {
                    // The Java array is disposed once its contents have been converted back to
                    // .NET objects.
                    using (var values = results.Values)
                    {
                        if (values == null)
                            adapter.items = new List<IXRIVAN.DAL.ClsCustomerSummary>();
                        else
                            adapter.items = CustomerAdapter.Sort(adapter.context, values.ToArray<Java.Lang.Object>()
                                                  .Select(r => r.ToNetObject<IXRIVAN.DAL.ClsCustomerSummary>())
                                                  .ToList()
                                                  .OrderBy(x => x.LastName)
                                                  .ThenBy(x => x.Name)).ToList();
                    }
                    adapter.context.RunOnUiThread(() => { adapter.NotifyDataSetChanged(); });
                    // Totals are recomputed from the published list, so after a search they cover
                    // only the matching customers.
                    adapter.RefreshSums();
                    constraint.Dispose();
                }
                catch (Exception ex) { Loger.StartLog(ex); }
            }
        }
    }
}
