/*
 * Shows a vertical list of product groups in a RecyclerView through ProductGroupsDrawerAdapter.
 * The initial list and the selected group id travel in the arguments as JSON and an int. OnCreate
 * reads them before OnCreateView builds the list. ChangeItemSet later swaps in a new set, reusing
 * the current adapter when one exists. Whenever the given list is empty, both paths fall back to
 * the cached groups that share a parent with the selected group.
 */
using System;

using Android.OS;
using Android.Views;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using System.Collections.Generic;

using Newtonsoft.Json;

using IXRIVAN.DAL;
using IXRIVAN.Misc;
using IXRIVAN.Adapters;
using System.Linq;
using Firebase.Crash;

namespace IXRIVAN.Fragments
{
    class ProductGroupsFragment : Fragment
    {
        /// <summary>
        /// The groups currently shown; replaced by ChangeItemSet or by the sibling fallback.
        /// </summary>
        private List<ClsPrdGroup> list;
        /// <summary>
        /// Id of the selected group, passed to the adapter and used to find siblings when the list
        /// is empty.
        /// </summary>
        private int parentGroupID;

        private RecyclerView recycler;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.RecyclerListWithEmptyState, container, false);
            try
            {
                recycler = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);

                LinearLayoutManager layoutManager = new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false);

                (Activity as Android.App.Activity).RunOnUiThread(new Action(() =>
                {
                    var itemDecoration = new DividerItemDecoration(Activity, layoutManager.Orientation);

                    recycler.AddItemDecoration(itemDecoration);
                    recycler.SetLayoutManager(layoutManager);
                    recycler.SetItemAnimator(new DefaultItemAnimator());
                    // Example of the fallback: with an empty list and parentGroupID 7 whose cached
                    // ParentId is 2, every cached group with ParentId 2 is shown. If neither
                    // branch applies, no adapter is set and the recycler stays empty.
                    if (list.Count != 0)
                    {
                        recycler.SetAdapter(new ProductGroupsDrawerAdapter(Activity, list, recycler, parentGroupID));
                    }
                    else if (Cache.ProductGroups.Where(x => x.Id == parentGroupID).Count() > 0)
                    {
                        ClsPrdGroup cur = Cache.ProductGroups.Where(x => x.Id == parentGroupID)?.First();
                        list = Cache.ProductGroups.Where(x=> x.ParentId == cur.ParentId).ToList();
                        recycler.SetAdapter(new ProductGroupsDrawerAdapter(Activity, list, recycler, parentGroupID));
                    }
                }));
            }catch(Exception e)
            {
                Loger.StartLog(e);
                FirebaseCrash.Report(e);
            }
            return view;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            List<ClsPrdGroup> tempList = JsonConvert.DeserializeObject<List<ClsPrdGroup>>(Arguments.GetString("productsGroupList"), new ProductGroupsJsonConverter());
            // A JSON null under the key fails here rather than later in OnCreateView, which reads
            // list.Count.
            list = tempList ?? throw new ArgumentNullException("tempList");
            parentGroupID = Arguments.GetInt("productGroupID");
        }
        public static ProductGroupsFragment NewInstance(IEnumerable<ClsPrdGroup> groupList, int itemSelected)
        {

            var fragment = new ProductGroupsFragment();

            Bundle bundle = new Bundle();

            // Serialized with the same ProductGroupsJsonConverter that OnCreate uses to read the
            // list back.
            string productsList = JsonConvert.SerializeObject(groupList.ToList() ?? throw new ArgumentNullException("groupList"), new ProductGroupsJsonConverter());
            bundle.PutString("productsGroupList", productsList);
            bundle.PutInt("productGroupID", itemSelected);

            fragment.Arguments = bundle;

            return fragment;
        }
        /// <summary>
        /// Needs OnCreateView to have run first, because ApplyList uses recycler. Unlike
        /// OnCreateView, the fallback here calls First without checking for a match first, so an id
        /// missing from the cache throws, is only logged, and leaves the old items on screen.
        /// </summary>
        public void ChangeItemSet(IEnumerable<ClsPrdGroup> groups, int parentId, bool removeAndRecyclerExistingViews)
        {
            try
            {
                list = groups.ToList() ?? throw new ArgumentNullException("groups");
                parentGroupID = parentId;
                if (list.Count != 0)
                {
                    ApplyList();
                }
                else
                {
                    ClsPrdGroup cur = Cache.ProductGroups.Where(x => x.Id == parentGroupID).First();
                    list = Cache.ProductGroups.Where(x => x.ParentId == cur.ParentId).ToList();
                    ApplyList();
                }
            }catch(Exception e)
            {
                Loger.StartLog(e);
                FirebaseCrash.Report(e);
            }
        }
        private void ApplyList()
        {
            // An existing adapter receives the new set in place; a new adapter is made only when
            // none is attached yet.
            var adapter = recycler.GetAdapter() as ProductGroupsDrawerAdapter;
            if (adapter == null)
                recycler.SetAdapter(new ProductGroupsDrawerAdapter(Activity, list, recycler, parentGroupID));
            else
                adapter.ChangeItemSet(list, parentGroupID);
        }
    }
}
