/*
 * Binds customer summaries to a RecyclerView in a sort order saved in preferences. It also keeps
 * two activity-level TextViews showing the total and the count of negative and positive balances.
 * Each bound row shows code, name and balance text, coloured by the sign of the balance. A click
 * opens the customer detail screen and a long click opens a report screen for that customer. Text
 * search goes through the nested filter, which fetches matches and replaces items, then re-sorts
 * them, notifies the view on the UI thread and recomputes the totals.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Firebase.Crash;
using IXRIVAN.Activities;
using IXRIVAN.DAL;
using IXRIVAN.ViewAux;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRIVAN
{
	internal class CustomerAdapter : Android.Support.V7.Widget.RecyclerView.Adapter, IFilterable
	{
		Activity context;
		private CustomersFilter filter;
		private int groupId;
		/// <summary>
		/// Set once in the constructor to the same sorted list instance as items; the lazily built
		/// filter is constructed from it.
		/// </summary>
		public List<ClsCustomerSummary> originalItems;
		private Android.Support.V7.Widget.RecyclerView recycler;
		/// <summary>
		/// The list the view currently shows; PublishResults replaces it with a new list after each
		/// search.
		/// </summary>
		public List<ClsCustomerSummary> items;

		public CustomerAdapter(Activity context, List<ClsCustomerSummary> items, Android.Support.V7.Widget.RecyclerView recycler, int groupId)
		{
			try
			{
				if (items == null)
					items = new List<ClsCustomerSummary>();
				this.context = context;
				// Sorting runs before both fields are assigned, so items and originalItems start
				// as the same sorted list.
				items = Sort(context, items).ToList();
				this.items = items;
				originalItems = items;
				this.recycler = recycler;
				this.groupId = groupId;
                // The activity passed in must contain debitSum and creditSum views; if either is
                // absent the call throws, and the exception is logged and swallowed here.
                context.FindViewById<TextView>(Resource.Id.debitSum).SetBackgroundColor(Color.DarkRed);
                context.FindViewById<TextView>(Resource.Id.creditSum).SetBackgroundColor(Color.DarkGreen);
				RefreshSums();
			}
			catch (System.Exception exc)
			{
                Loger.StartLog(exc,"");
				FirebaseCrash.Report(exc);
				
			}
		}

		public override int ItemCount
		{
			get {
				try
				{
					return items.Count;
				}
				catch (System.Exception exc)
				{
                    Loger.StartLog(exc,"");
					FirebaseCrash.Report(exc);
					return 0;
				}
			}
		}
		public override long GetItemId(int position)
		{
			try
			{
				// The customer Id becomes the item id that both click handlers send on. An
				// out-of-range position, such as the -1 that GetChildAdapterPosition gives for a
				// detached view, is caught and yields -1.
				return items[position].Id;
			}
			catch (System.Exception exc)
			{
                Loger.StartLog(exc,"");
				FirebaseCrash.Report(exc);
				return -1;
			}
		}

		public override void OnBindViewHolder(Android.Support.V7.Widget.RecyclerView.ViewHolder holder, int position)
		{
			try
			{
				var item = items[position];
				var cvh = holder as CustomersViewHolder;
				cvh.Code.Text = item.Code;
				cvh.Sum.Text = item.AccountHorofiLong;
				cvh.Name.Text = item.FullName;
				SetSum(ref cvh, item);
			}
			catch (System.Exception exc)
			{
                Loger.StartLog(exc,"");
				FirebaseCrash.Report(exc);
				
			}
		}

		public override Android.Support.V7.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			var itemView = LayoutInflater.From(parent.Context).
						Inflate(Resource.Layout.CustomerSingleRow, parent, false);
			
			var mainParent = itemView.FindViewById<LinearLayout>(Resource.Id.custListItem);
			// Handlers are attached once per inflated row, not per bind. The position is resolved
			// from the sender at click time, so they stay correct when the holder is rebound to
			// other customers.
			mainParent.LongClick += CustomerListview_LongClick;
			mainParent.Click += OnMainListItemClick;
			var vh = new CustomersViewHolder(itemView);
			return vh;
		}

		//get click of main listview
		protected void OnMainListItemClick(object sender, System.EventArgs e)
		{
			try
			{
				// Maps the clicked view to its adapter position, then to the customer Id, which is
				// sent as a long extra.
				var itemPos = recycler.GetChildAdapterPosition(sender as View);
				var Id = GetItemId(itemPos);
				
					var intent = new Intent(context, typeof(CustomerDetailActivity));
					intent.PutExtra("customerId", Id);
					context.StartActivity(intent);
					
				
			}
			catch (System.Exception exc)
			{
                Loger.StartLog(exc,"");
				FirebaseCrash.Report(exc);
				
			}
		}

		private void CustomerListview_LongClick(object sender, View.LongClickEventArgs e)
		{

			long Id = 0;
			var itemPos = recycler.GetChildAdapterPosition(sender as View);
			Id = GetItemId(itemPos);
			
				var intent = new Intent(context, typeof(RptSanadDetActivity));
				// This path sends the id as a string under "CustomerID", while a plain click sends
				// a long under "customerId".
				intent.PutExtra("CustomerID", Id.ToString());
				intent.PutExtra("HesabType", "1");
				context.StartActivityForResult(intent, 0);
				
		}

		private void RefreshSums()
		{
			// Negative balances are added to debitSum as positive amounts by subtraction and
			// positive ones go to creditSum, while zero balances count toward neither. Example:
			// balances -300, 0, 500 and 200 give debit 300 over 1 customer and credit 700 over 2.
			decimal debitSum=new decimal();
			decimal creditSum=new decimal();
			int debitCount = 0;
			int creditCount = 0;
			foreach (var item in items)
			{
				try
				{
                    if (item == null)
						continue;
					if (item.Account < 0)
					{
						debitSum -= item.Account;
						debitCount++;
					}
					else if(item.Account>0)
					{
						creditCount++;
						creditSum += item.Account;
					}
				}
				catch (System.Exception exc)
				{
                    Loger.StartLog(exc,"");
					FirebaseCrash.Report(exc);
					
				}
			}
            // Each totals view shows the amount and the count on two lines, both in N0 format:
            // group separators for the current culture and no decimals.
            context.FindViewById<TextView>(Resource.Id.creditSum).Text = creditSum.ToString("N0")+"\r\n" +creditCount.ToString("N0");
            context.FindViewById<TextView>(Resource.Id.debitSum).Text = debitSum.ToString("N0") + "\r\n" + debitCount.ToString("N0");
		}

		void SetSum(ref CustomersViewHolder cvh, ClsCustomerSummary item)
		{
			
			// Every branch sets both background and text colour, so a recycled row never keeps the
			// previous customer's colours. Zero shows dark grey text on light grey.
			if (item.Account > 0)
			{
				cvh.Sum.SetBackgroundColor(Color.DarkGreen);
				cvh.Sum.SetTextColor(Color.White);	
			}
			else if (item.Account < 0)
			{
				cvh.Sum.SetBackgroundColor(Color.DarkRed);
				cvh.Sum.SetTextColor(Color.White);
			}
			else
			{
				cvh.Sum.SetBackgroundColor(Color.LightGray);
				cvh.Sum.SetTextColor(Color.DarkGray);
			}
		}
		private class CustomersViewHolder : Android.Support.V7.Widget.RecyclerView.ViewHolder
		{
			public CustomersViewHolder(Android.Views.View itemView) : base(itemView)
			{
                Name = itemView.FindViewById<PersianTextView>(Resource.Id.customerName);
                Sum = itemView.FindViewById<PersianTextView>(Resource.Id.customerSum);
                Code = itemView.FindViewById<PersianTextView>(Resource.Id.customerCode);
			    Parent= itemView.FindViewById<LinearLayout>(Resource.Id.custListItem);
			}
			public PersianTextView Sum { get; set; }
			public PersianTextView Code { get; set; }
			public PersianTextView Name { get; set; }
			public LinearLayout Parent{get;set;}
		}

		internal static IEnumerable<ClsCustomerSummary> Sort(Context context, IEnumerable<ClsCustomerSummary> items)
		{
			// The default is name ascending. A stored value that matches no case leaves the input
			// order unchanged. The result is a deferred LINQ query, so callers materialise it with
			// ToList.
			var sort= context.GetSharedPreferences("ixrivan.ixrivan",FileCreationMode.Private).GetInt("customerSort", (int)CustomerSort.NameAsc);
			switch ((CustomerSort)sort)
			{
				case CustomerSort.NameAsc:
					items = items.OrderBy(x => x.LastName).ThenBy(x => x.Name) ;
					break;
				case CustomerSort.NameDesc:
					items = items.OrderByDescending(x => x.LastName).ThenByDescending(x => x.Name);
					break;
				case CustomerSort.CodeAsc:
					items = items.OrderBy(x => x.GetCode());
					break;
				case CustomerSort.CodeDesc:
					items = items.OrderByDescending(x => x.GetCode());
					break;
				case CustomerSort.BalanceAsc:
					items = items.OrderBy(x => x.Account);
					break;
				case CustomerSort.BalanceDesc:
					items = items.OrderByDescending(x => x.Account);
					break;
			}
			return items;
		}

		public Filter Filter
		{
			get
			{
				// Created on first access and reused afterwards, so the search-field flags are
				// read from preferences only once per adapter.
				if (this.filter != null)
					return this.filter;
				else
				{
					this.filter = new CustomersFilter(originalItems, this,this.context,this.groupId);
					return this.filter;
				}

			}
		}
		private class CustomersFilter : Filter
		{
			private CustomerAdapter adapter;
			private List<ClsCustomerSummary> list;
			private Activity context;
			private bool[] filters;
			private int groupId;
			public CustomersFilter(IEnumerable<ClsCustomerSummary> list, CustomerAdapter adapter,Activity context,int groupId)
			{
				this.list = list.ToList() ?? throw new ArgumentNullException(nameof(list));
				this.adapter = adapter ?? throw new ArgumentNullException(nameof(adapter));
				this.context = context;
				this.groupId = groupId;
				// Twelve flags pick which fields a search matches, in fixed index order: code,
				// name, surname, two phones, two mobiles, two addresses, fax, zip and description.
				// GetAllByFilter receives them in this order; only the first three default to on.
				this.filters = new bool[12];
				var sp = context.GetSharedPreferences("ixrivan.ixrivan",FileCreationMode.Private);
				this.filters[0] = sp.GetBoolean("searchCustomersForCode", true);
				this.filters[1] = sp.GetBoolean("searchCustomersForName", true);
				this.filters[2] = sp.GetBoolean("searchCustomersForSureName", true);
				this.filters[3] = sp.GetBoolean("searchCustomersForTel1", false);
				this.filters[4] = sp.GetBoolean("searchCustomersForTel2", false);
				this.filters[5] = sp.GetBoolean("searchCustomersForMob1", false);
				this.filters[6] = sp.GetBoolean("searchCustomersForMob2", false);
				this.filters[7] = sp.GetBoolean("searchCustomersForAdd1", false);
				this.filters[8] = sp.GetBoolean("searchCustomersForAdd2", false);
				this.filters[9] = sp.GetBoolean("searchCustomersForFax", false);
				this.filters[10] = sp.GetBoolean("searchCustomersForZip", false);
				this.filters[11] = sp.GetBoolean("searchCustomersForDescription", false);
				
			}

            /// <summary>
            /// Runs on the filter's worker thread. The constraint is cleaned with FixString and
            /// trimmed, matches are fetched using the flags and the group, and they are packed as
            /// Java objects because FilterResults.Values holds a Java object.
            /// </summary>
            protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
			{
                var results = new FilterResults();

				try
				{
                    List<ClsCustomerSummary> filtered=new List<ClsCustomerSummary>();
					var condition = constraint.ToString();
					condition = condition.FixString().Trim();
                    filtered = ClsCustomerSummary.GetAllByFilter(condition,filters,groupId).OrderBy(x => x.LastName).ThenBy(x => x.Name).ToList();
					
					// A search with no matches leaves Values null, which PublishResults turns into
					// an empty list.
					if (filtered.Count == 0)
					{
						results.Count = 0;
						results.Values = null;
					}
					else
					{
						results.Count = filtered.Count;
						results.Values = Java.Lang.Object.FromArray(
						filtered.Select(x => x.ToJavaObject()).ToArray());
					}
					constraint.Dispose();
				}
				catch (System.Exception exc)
				{
					Loger.StartLog(exc,"");
					FirebaseCrash.Report(exc);
					
				}

				return results;
			}

			protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
			{
				try
				{
					using (var values = results.Values)
					{
						if (values == null)
							adapter.items = new List<ClsCustomerSummary>();
						else
							adapter.items =Sort(adapter.context, values.ToArray<Java.Lang.Object>().Select(x => x.ToNetObject<ClsCustomerSummary>()).OrderBy(x => x.LastName).ThenBy(x => x.Name)).ToList();
						// NotifyDataSetChanged is posted through RunOnUiThread.
						adapter.context.RunOnUiThread(() => {
							adapter.NotifyDataSetChanged();
						});
                        // The totals are recomputed from the new items, so the header reflects
                        // only the matching customers.
                        adapter.RefreshSums();
					}
					constraint.Dispose();
				}
				catch (System.Exception exc)
				{
					Loger.StartLog(exc,"");
					FirebaseCrash.Report(exc);
					
				}
			}
		}
	}
}
