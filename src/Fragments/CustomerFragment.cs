/*
 * Shows a vertical list of customer summaries in a RecyclerView. NewInstance writes the list as
 * JSON into the arguments Bundle, together with two doubles and a group id. OnCreate reads these
 * values back, and OnCreateView then builds the recycler around a CustomerAdapter over that list.
 * SetAdapter later swaps in a new list, group and adapter. The layout manager's scroll state is
 * saved and restored across view recreation, and failures during creation and setup are logged and
 * reported rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Support.V4.App;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using IXRIVAN.DAL;
using IXRIVAN.Classes.Misc;
using Newtonsoft.Json;
using Firebase.Crash;

namespace IXRIVAN.Fragments
{
    class CustomerFragment : Fragment
    {
        RecyclerView customerRecycler;
        /// <summary>
        /// Filled in OnCreate from the arguments, replaced by SetAdapter and set to null in
        /// OnDestroy.
        /// </summary>
        List<ClsCustomerSummary> list;
        double account1, account2;

        /// <summary>
        /// Returns null before the view exists, when no adapter is set, or when the adapter is not
        /// a CustomerAdapter, because the as-cast yields null.
        /// </summary>
        public CustomerAdapter Adapter
        {
            get
            {
                if (customerRecycler != null && customerRecycler.GetAdapter() != null)
                    return customerRecycler.GetAdapter() as CustomerAdapter;
                return null;
            }
        }

        /// <summary>
        /// Key under which the layout manager's own saved state is stored in the instance Bundle.
        /// </summary>
        const string BUNDLE_RECYCLER_LAYOUT = "CustomerFragment.Recycler.Layout";
        int groupId;
        public CustomerFragment()
        {

        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.CustomerFragment, container, false);
            Initialize(v, savedInstanceState);

            return v;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                // Uses the same CustomerSummaryJsonConvert as NewInstance, so the list is read
                // back in the shape it was written.
                var tempList = JsonConvert.DeserializeObject<List<ClsCustomerSummary>>(Arguments.GetString("customerList"),
                    new CustomerSummaryJsonConvert());
                // If the JSON deserializes to null, the throw lands in the catch below. The later
                // reads are then skipped, so list stays null and the two doubles and groupId keep
                // their defaults.
                list = tempList ?? throw new ArgumentNullException(nameof(tempList));
                account1 = Arguments.GetDouble("account1");
                account2 = Arguments.GetDouble("account2");
                groupId = Arguments.GetInt("groupId");
            }
            catch (Exception ex)
            {
                // Any failure here, including missing Arguments, is only logged and reported, and
                // the fragment goes on with whatever fields were set before the failure.
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Packs all inputs into Arguments, which Android hands back to a recreated fragment,
        /// instead of setting fields directly.
        /// </summary>
        public static CustomerFragment NewInstance(double account1, double account2,IEnumerable<ClsCustomerSummary> list, int groupId)
        {
            try
            {
                var tempList = list.ToList();
                if (tempList == null)
                    throw new ArgumentNullException(nameof(list));
                var f = new CustomerFragment();
                var args = new Bundle();
                args.PutDouble("account1", account1);
                args.PutDouble("account2", account2);
                var json = JsonConvert.SerializeObject(tempList, new CustomerSummaryJsonConvert());
                args.PutString("customerList", json);

                args.PutInt("groupId", groupId);
                f.Arguments = args;
                return f;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
                // On failure a bare fragment without Arguments is returned. Its OnCreate then
                // fails on the null Arguments and that catch logs it.
                return new CustomerFragment();
            }
        }

        /// <summary>
        /// Runs from OnCreateView after OnCreate has filled list and groupId. The adapter receives
        /// the activity, that list, the recycler itself and the group.
        /// </summary>
        void Initialize(View view, Bundle bundle)
        {
            try
            {
                customerRecycler = view.FindViewById<RecyclerView>(Resource.Id.CustomerFragment_Recycler);
                customerRecycler.SetItemAnimator(new DefaultItemAnimator());
                customerRecycler.SetLayoutManager(new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false
                ));
                customerRecycler.SetAdapter(new CustomerAdapter(Activity, list, customerRecycler, groupId));
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Stores both the first visible position under "scrollState" and the full layout manager
        /// state. Only the latter is read back in OnViewStateRestored. The cast relies on the
        /// LinearLayoutManager installed in Initialize.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            var scrollState =
                ((LinearLayoutManager)
                    customerRecycler.GetLayoutManager()).FindFirstVisibleItemPosition();

            outState.PutInt("scrollState", scrollState);
            outState.PutParcelable(BUNDLE_RECYCLER_LAYOUT, customerRecycler.GetLayoutManager().OnSaveInstanceState());

        }

        public override void OnViewStateRestored(Bundle savedInstanceState)
        {
            base.OnViewStateRestored(savedInstanceState);
            // Null on a first creation, when nothing was saved.
            if (savedInstanceState != null)
            {
                // Restore state for interface
                IParcelable recyclerState =
                    savedInstanceState.GetParcelable(BUNDLE_RECYCLER_LAYOUT);
                if (recyclerState != null)
                {
                    customerRecycler.GetLayoutManager().OnRestoreInstanceState(recyclerState);
                }
            }
        }


        /// <summary>
        /// Updates list and groupId before the try, so the new data is kept even if the adapter
        /// swap below fails. The old adapter is disposed before the replacement is attached.
        /// </summary>
        public void SetAdapter(IEnumerable<ClsCustomerSummary> List, int groupId)
        {
            var tempList = List.ToList() ?? throw new ArgumentNullException(nameof(list));
            this.list = tempList;
            this.groupId = groupId;
            try
            {
                customerRecycler.GetAdapter().Dispose();
                customerRecycler.SetAdapter(new CustomerAdapter(Activity,
                    list, customerRecycler, groupId));
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Drops the list and the recycler so they are not held by the fragment after destruction.
        /// </summary>
        public override void OnDestroy()
        {
            list = null;
            customerRecycler = null;
            base.OnDestroy();

        }
    }
}
